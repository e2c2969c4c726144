/*
 * Builds a centered, style-backed Label bound to each item's attributes.type, returning a new
 * instance per call for use as template content.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace ALNERIO.Achievo.Views;

public partial class ProductAttributePopup
{
    private sealed class AttributeTypeTemplate
    {
        internal object LoadDataTemplate()
        {
            Label label = new Label();
            // Path resolves against the label's BindingContext, so the item supplies the nested
            // type value.
            label.SetBinding(Label.TextProperty, "attributes.type");
            label.SetDynamicResource(VisualElement.StyleProperty, "labelDarkGraySemiBold");
            // Locally set values like these outrank the style's setters for the same properties.
            label.SetValue(Label.FontSizeProperty, 12.0);
            label.SetValue(Label.FontAutoScalingEnabledProperty, true);
            label.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
            label.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
            label.SetValue(Label.TextColorProperty, Colors.Black);
            return label;
        }
    }
}
