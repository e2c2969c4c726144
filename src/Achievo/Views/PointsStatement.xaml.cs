namespace ALNERIO.Achievo.Views;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using ReactiveUI.Maui;
using DataGrid = Maui.DataGrid.DataGrid;
using DashboardViewModel = Achievo.ViewModels.PointsStatementViewModel;

public partial class PointsStatement: ReactiveContentPage<DashboardViewModel>
{
	public PointsStatement()
	{
		InitializeComponent();
	}

	/// <summary>
	/// Each access builds a new template, and the factory runs once per cell, so rows never share
	/// views.
	/// </summary>
	internal DataTemplate CountByDateTemplate => new DataTemplate(CreateCountByDateCell);

	private ViewCell CreateCountByDateCell()
	{
		// Two star columns split the width equally between date and count.
		var grid = new Grid
		{
			RowDefinitions =
			{
				new RowDefinition { Height = GridLength.Auto }
			},
			ColumnDefinitions =
			{
				new ColumnDefinition { Width = GridLength.Star },
				new ColumnDefinition { Width = GridLength.Star }
			}
		};

		var dateLabel = new Label
		{
			Padding = new Thickness(30, 0, 0, 0),
			FontFamily = "Metropolis-Regular",
			HorizontalOptions = LayoutOptions.StartAndExpand,
			Style = FindStyle("labelForSalesTotalCount")
		};
		dateLabel.SetBinding(Label.TextProperty, "dateTime");
		Grid.SetRow(dateLabel, 0);
		Grid.SetColumn(dateLabel, 0);
		grid.Children.Add(dateLabel);

		var countLabel = new Label
		{
			Padding = new Thickness(0, 0, 30, 0),
			FontFamily = "Metropolis-Regular",
			HorizontalOptions = LayoutOptions.EndAndExpand,
			Style = FindStyle("labelForSalesTotalCount")
		};
		countLabel.SetBinding(Label.TextProperty, "CountByDate");
		Grid.SetRow(countLabel, 0);
		Grid.SetColumn(countLabel, 1);
		grid.Children.Add(countLabel);

		// Top padding of 10 within a requested height of 40 leaves 30 for the label row.
		var border = new Border
		{
			BackgroundColor = Color.FromArgb("#EDEEF1"),
			Padding = new Thickness(0, 10, 0, 0),
			HeightRequest = 40,
			Stroke = new SolidColorBrush(Color.FromArgb("#DDDDDD")),
			Content = grid
		};

		return new ViewCell { View = border };
	}

	private Style FindStyle(string key)
	{
		// Page resources take precedence over application resources. Returns null when neither
		// holds a Style under the key, leaving the label unstyled.
		if (Resources != null && Resources.TryGetValue(key, out var local) && local is Style localStyle)
			return localStyle;
		if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var shared) && shared is Style sharedStyle)
			return sharedStyle;
		return null;
	}
}
