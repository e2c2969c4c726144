/*
 * Builds a data template whose label shows each bound item's attributes.description, centered,
 * black and 12-point, with a named style applied when one is found.
 */
#region

using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Mopups.Pages;
using Mopups.Services;

#endregion

namespace ALNERIO.Achievo.Views;

public partial class ProductAttributePopup : PopupPage
{
    private DataTemplate CreateAttributeDescriptionTemplate()
    {
        return new DataTemplate(() =>
        {
            var label = new Label();
            label.SetBinding(Label.TextProperty, "attributes.description");

            // The page's own resources are checked before the application's, and if neither has
            // the key the label keeps its default style.
            if (Resources.TryGetValue("labelDarkGraySemiBold", out var style)
                || Application.Current?.Resources.TryGetValue("labelDarkGraySemiBold", out style) == true)
            {
                label.Style = (Style)style;
            }

            // These values are set after the style, so they override any matching setters in it.
            label.FontSize = 12d;
            label.FontAutoScalingEnabled = true;
            label.HorizontalOptions = LayoutOptions.Center;
            label.VerticalOptions = LayoutOptions.Center;
            label.TextColor = Colors.Black;
            return label;
        });
    }
}
