using ZXing.Net.Maui;
using ZXing.Net.Maui.Controls;
using ALNERIO.Achievo.ViewModels;
using Microcharts.Maui;
using ReactiveUI.Maui;

namespace ALNERIO.Achievo.Views;
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PerformanceHubPage : ReactiveContentPage<PerformanceHubPageViewModel>
{
#if ELNEFEN_ORIGINAL
	public PerformanceHubPage()
	{
		InitializeComponent();
        // The handler is attached once, when the page is constructed. ItemTapped fires for each
        // tap, including repeated taps on an already selected row.
        GoalsListView.ItemTapped += GoalsListView_ItemTapped;
    }

    private void GoalsListView_ItemTapped(object sender, ItemTappedEventArgs e)
    {
        if (e.Item is PerformanceGoalDetails goal)
        {
            // Flips the goal's expand flag on every tap, so a second tap on the same goal
            // collapses it again. Only items of type PerformanceGoalDetails react; any other
            // tapped item is ignored.
            bool isExpand = goal.IsExpand;
            bool reset = goal.IsExpand = !isExpand;
        }
    }
#endif

    /// <summary>
    /// Builds the title and target as one label: the title in semibold and the target in bold, both
    /// at the same size and colour as the spans built in the item template.
    /// </summary>
    private FormattedString GetTitleFormattedString(string Title, string Targets)
    {
        var formattedString = new FormattedString();
        formattedString.Spans.Add(new Span()
        {
            Text = Title,
            TextColor = Color.FromArgb("#1B2329"),
            FontSize = 18,
            FontFamily = "Metropolis-SemiBold"
        });
        formattedString.Spans.Add(new Span()
        {
            Text = Targets,
            TextColor = Color.FromArgb("#1B2329"),
            FontSize = 18,
            FontFamily = "Metropolis-Bold"
        });
        return formattedString;
    }

    /// <summary>
    /// Looks in the page's own resources first, then in the application's, so a page-level key
    /// shadows an application-level one with the same name. Returns null when neither dictionary
    /// holds the key.
    /// </summary>
    private object FindResource(string key)
    {
        if (Resources != null && Resources.TryGetValue(key, out var pageValue))
            return pageValue;
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
            return appValue;
        return null;
    }

    /// <summary>
    /// The factory lambda runs once for each realised list item. Every item therefore gets its own
    /// view tree and does its own resource lookups.
    /// </summary>
    private DataTemplate CreateGoalTemplate()
    {
        return new DataTemplate(() =>
        {
            var container = new StackLayout
            {
                Margin = new Thickness(10, 0)
            };

            var frame = new Frame
            {
                Padding = new Thickness(10),
                CornerRadius = 10,
                HasShadow = false,
                Margin = new Thickness(0, 0, 0, 0),
                BackgroundColor = Color.FromArgb("#FEF0E9")
            };

            // The fixed height of 210 has to fit the title, the 105-point chart and the 50-point
            // reward row, plus 15 points of spacing between each pair of rows. Content taller than
            // this is cut off rather than growing the card.
            var mainGrid = new Grid
            {
                HeightRequest = 210,
                RowSpacing = 15,
                Padding = new Thickness(15, 10, 15, 0),
                Margin = new Thickness(0, 0)
            };
            // Four auto-height rows are declared, but only rows 0 to 2 receive children; row 3 is
            // left empty.
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            // Title and target
            var titleSpan = new Span
            {
                TextColor = Color.FromArgb("#1B2329"),
                FontSize = 18,
                FontFamily = "Metropolis-SemiBold"
            };
            titleSpan.SetBinding(Span.TextProperty, "Title");
            var targetSpan = new Span
            {
                TextColor = Color.FromArgb("#1B2329"),
                FontSize = 18,
                FontFamily = "Metropolis-Bold"
            };
            targetSpan.SetBinding(Span.TextProperty, "Target");
            var titleText = new FormattedString();
            titleText.Spans.Add(titleSpan);
            titleText.Spans.Add(targetSpan);
            var titleLabel = new Label
            {
                FormattedText = titleText
            };
            // The title spans both star columns, so it can use the full card width, while the
            // chart and the amounts below split that width evenly.
            Grid.SetColumn(titleLabel, 0);
            Grid.SetColumnSpan(titleLabel, 2);
            Grid.SetRow(titleLabel, 0);
            mainGrid.Children.Add(titleLabel);

            // Progress chart
            var chartGrid = new Grid();
            Grid.SetColumn(chartGrid, 0);
            Grid.SetRow(chartGrid, 1);
            var chart = new ChartView
            {
                WidthRequest = 105,
                HeightRequest = 105,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            // The binding paths are plain strings matched against the item's property names at
            // runtime, including their exact spelling and casing. A renamed property leaves the
            // binding empty without any compile error.
            chart.SetBinding(ChartView.ChartProperty, "chartEntries");
            chart.SetBinding(VisualElement.BackgroundColorProperty, "BgColor");
            chartGrid.Children.Add(chart);
            var percentageLabel = new Label
            {
                FontFamily = "Metropolis-Bold",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 20
            };
            percentageLabel.SetBinding(Label.TextProperty, "Percentage");
            // The colour resources are looked up once per created item. If a key is found in
            // neither dictionary, FindResource returns null, and that null is what gets passed on
            // as the theme colour.
            percentageLabel.SetAppThemeColor(Label.TextColorProperty,
                (Color)FindResource("colorLightGray_3"),
                (Color)FindResource("colorDarkModeBlack"));
            // The percentage label is added after the chart in the same cell, which places it on
            // top of the chart.
            chartGrid.Children.Add(percentageLabel);
            mainGrid.Children.Add(chartGrid);

            // Achieved and remaining
            var amountsStack = new StackLayout();
            Grid.SetColumn(amountsStack, 1);
            Grid.SetRow(amountsStack, 1);

            var achievedTitleLabel = new Label
            {
                StyleId = "Achieved1",
                TextColor = Color.FromArgb("#808080"),
                FontSize = 16,
                FontFamily = "Metropolis-Regular"
            };
            achievedTitleLabel.SetBinding(Label.TextProperty, "AchievedTitle");
            amountsStack.Children.Add(achievedTitleLabel);

            var achievedStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            achievedStack.Children.Add(new BoxView
            {
                Color = Color.FromArgb("#D53A37"),
                CornerRadius = new CornerRadius(5),
                WidthRequest = 7,
                HeightRequest = 7,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            });
            var achievedAmountLabel = new Label
            {
                TextColor = Color.FromArgb("#323232"),
                FontSize = 22,
                FontFamily = "Metropolis-SemiBold"
            };
            // This path is spelled as the bound property is named. Correcting the spelling here
            // alone would stop the achieved amount from showing.
            achievedAmountLabel.SetBinding(Label.TextProperty, "AchievedAmout");
            achievedStack.Children.Add(achievedAmountLabel);
            amountsStack.Children.Add(achievedStack);

            var remainingTitleLabel = new Label
            {
                StyleId = "Remaining",
                TextColor = Color.FromArgb("#808080"),
                FontSize = 16,
                FontFamily = "Metropolis-Regular"
            };
            remainingTitleLabel.SetBinding(Label.TextProperty, "RemainingTitle");
            amountsStack.Children.Add(remainingTitleLabel);

            var remainingStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // The remaining marker takes its colour from a resource, unlike the achieved marker,
            // whose colour is fixed.
            remainingStack.Children.Add(new BoxView
            {
                Color = (Color)FindResource("colorLightGrayPlaceHolder"),
                CornerRadius = new CornerRadius(5),
                WidthRequest = 7,
                HeightRequest = 7,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            });
            var remainingAmountLabel = new Label
            {
                TextColor = Color.FromArgb("#323232"),
                FontSize = 22,
                FontFamily = "Metropolis-SemiBold"
            };
            remainingAmountLabel.SetBinding(Label.TextProperty, "Remaining");
            remainingStack.Children.Add(remainingAmountLabel);
            amountsStack.Children.Add(remainingStack);
            mainGrid.Children.Add(amountsStack);

            // Reward points
            var rewardGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 50,
                BackgroundColor = Colors.Transparent
            };
            Grid.SetRow(rewardGrid, 2);
            Grid.SetColumnSpan(rewardGrid, 2);
            rewardGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rewardGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rewardGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            rewardGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var pointsImage = new Image
            {
                Source = ImageSource.FromFile("points.svg"),
                HeightRequest = 35,
                WidthRequest = 35,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(0)
            };
            Grid.SetRow(pointsImage, 0);
            // The icon spans both reward rows, so it sits vertically centred beside the caption
            // and the value.
            Grid.SetRowSpan(pointsImage, 2);
            Grid.SetColumn(pointsImage, 0);
            rewardGrid.Children.Add(pointsImage);

            var rewardsPointsLabel = new Label
            {
                StyleId = "RewardspointsText",
                Margin = new Thickness(0),
                Style = (Style)FindResource("labelDarkGraySmall")
            };
            Grid.SetRow(rewardsPointsLabel, 0);
            Grid.SetColumn(rewardsPointsLabel, 1);
            rewardsPointsLabel.SetBinding(Label.TextProperty, "RewardsPointsText");
            rewardGrid.Children.Add(rewardsPointsLabel);

            var rewardLabel = new Label
            {
                BackgroundColor = Colors.Transparent,
                Margin = new Thickness(0),
                Style = (Style)FindResource("labelDarkGrayLarge")
            };
            Grid.SetRow(rewardLabel, 1);
            Grid.SetColumn(rewardLabel, 1);
            rewardLabel.SetBinding(Label.TextProperty, "Reward");
            rewardGrid.Children.Add(rewardLabel);
            mainGrid.Children.Add(rewardGrid);

            frame.Content = mainGrid;
            container.Children.Add(frame);
            return container;
        });
    }
}
