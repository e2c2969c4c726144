/*
 * Builds in code the list cell for one points-statement entry: a white bordered card around a
 * four-row grid whose labels bind by property name to the item in the cell's binding context. Each
 * call returns a new, independent cell.
 */
using ALNERIO.Achievo.ViewModels;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using ReactiveUI.Maui;

namespace ALNERIO.Achievo.Views;

public partial class PointsStatement : ReactiveContentPage<PointsStatementViewModel>
{
    private static ViewCell CreateStatementCell()
    {
        var grid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto }
            }
        };

        var promotionLabel = new Label
        {
            FontSize = 17d,
            FontFamily = "Metropolis-Bold",
            HorizontalOptions = LayoutOptions.StartAndExpand
        };
        // The name and points labels share row 0 with no column definitions, so start versus end
        // alignment places the name on the left and the points on the right.
        Grid.SetRow(promotionLabel, 0);
        // Binding paths are case-sensitive strings checked only at runtime, so a renamed item
        // property leaves the label blank without any error.
        promotionLabel.SetBinding(Label.TextProperty, "promotionName");
        grid.Children.Add(promotionLabel);

        var pointsLabel = new Label
        {
            FontSize = 17d,
            FontFamily = "Metropolis-Bold",
            HorizontalOptions = LayoutOptions.EndAndExpand
        };
        Grid.SetRow(pointsLabel, 0);
        pointsLabel.SetBinding(Label.TextProperty, "points");
        grid.Children.Add(pointsLabel);

        var descriptionLabel = new Label
        {
            FontSize = 14d,
            FontFamily = "Metropolis-SemiBold",
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        // Row 1 holds no child, so as an Auto row it takes no height.
        Grid.SetRow(descriptionLabel, 2);
        descriptionLabel.SetBinding(Label.TextProperty, "description");
        grid.Children.Add(descriptionLabel);

        var dateLabel = new Label
        {
            FontSize = 14d,
            FontFamily = "Metropolis-SemiBold",
            HorizontalOptions = LayoutOptions.StartAndExpand
        };
        Grid.SetRow(dateLabel, 3);
        dateLabel.SetBinding(Label.TextProperty, "date");
        grid.Children.Add(dateLabel);

        // The 10-unit margin on every side adds up to a 20-unit gap between stacked cards.
        var border = new Border
        {
            BackgroundColor = Colors.White,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.Start,
            Stroke = new SolidColorBrush(Color.FromArgb("#DDDDDD")),
            StrokeThickness = 1d,
            Margin = new Thickness(10d, 10d, 10d, 10d),
            Content = grid
        };

        // List views expect a Cell rather than a View, so the border is wrapped in a ViewCell.
        return new ViewCell { View = border };
    }
}
