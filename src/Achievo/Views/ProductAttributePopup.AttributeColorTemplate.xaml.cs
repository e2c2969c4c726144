/*
 * Builds the label for each item of the popup's color attribute list, bound to the item's
 * attributes.color value and styled from an app-wide resource.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Mopups.Pages;

namespace ALNERIO.Achievo.Views
{
    public partial class ProductAttributePopup : PopupPage
    {
        private sealed partial class AttributeColorTemplate
        {
            internal object LoadDataTemplate()
            {
                var label = new Label();
                label.SetBinding(Label.TextProperty, "attributes.color");

                object style = null;
                // If there is no current application or the key is missing, style stays null and
                // the label keeps the default style.
                Application.Current?.Resources.TryGetValue("labelDarkGraySemiBold", out style);
                label.Style = style as Style;

                // These local values take precedence over any matching setters in that style.
                label.FontSize = 12d;
                label.FontAutoScalingEnabled = true;
                label.HorizontalOptions = LayoutOptions.Center;
                label.VerticalOptions = LayoutOptions.Center;
                label.TextColor = Colors.Black;
                return label;
            }
        }
    }
}
