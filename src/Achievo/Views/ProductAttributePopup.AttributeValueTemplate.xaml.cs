/*
 * Builds the cell template for attribute values: a padded label bound to each item's Value through
 * a converter, with converter and text color fetched by key from page or app resources.
 */
using System.Linq.Expressions;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Mopups.Interfaces;
using Mopups.Pages;
using Mopups.Services;

namespace ALNERIO.Achievo.Views;

public partial class ProductAttributePopup : PopupPage
{
    // Cell template showing an attribute value as multi-line text.
    private DataTemplate CreateAttributeValueTemplate()
    {
        // The factory runs each time a cell is created, so both resources are looked up again for
        // every new label.
        return new DataTemplate(() =>
        {
            var label = new Label
            {
                FontSize = 12d,
                Padding = new Thickness(4d)
            };
            label.SetBinding(Label.TextProperty,
                new Binding("Value", converter: FindResource("MultiLineTextConverter") as IValueConverter));
            label.TextColor = FindResource("primaryColor") as Color;
            return label;
        });
    }

    private object FindResource(string key)
    {
        // Page resources win over application resources with the same key; null comes back when
        // neither has it.
        if (Resources != null && Resources.TryGetValue(key, out var value))
            return value;
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            return value;
        return null;
    }
}
