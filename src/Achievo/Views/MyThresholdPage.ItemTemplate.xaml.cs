/*
 * Builds, in code, the row template for a list of threshold items. Each row is a ViewCell holding
 * nested grids and a frame, with four equal-width columns of labels bound to product, minQuantity,
 * maxQuantity and points on the item. Dividers separate the columns, and a tap anywhere on the row
 * goes to GestureRecognizerTapped_Tapped. Frame colors come from page resources first, then
 * application resources, and creating the row throws if neither has them.
 */
using ALNERIO.Achievo.ViewModels;
using ReactiveUI.Maui;

namespace ALNERIO.Achievo.Views;
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MyThresholdPage : ReactiveContentPage<MyThresholdPageViewModel>
{
	public MyThresholdPage()
	{
		InitializeComponent();
	}

	private DataTemplate CreateThresholdItemTemplate()
	{
		// The factory runs once per displayed item, so each cell gets its own views and tap
		// recognizer, and its bindings resolve against that item's BindingContext.
		return new DataTemplate(() =>
		{
			var cellGrid = new Grid
			{
				RowDefinitions = { new RowDefinition(GridLength.Auto) },
				VerticalOptions = LayoutOptions.Fill,
				BackgroundColor = Colors.Transparent,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(0),
				Margin = new Thickness(0, 0, 0, 0)
			};
			// The recognizer sits on the outermost grid so the whole row area, not just the label
			// text, responds to taps.
			var tapGesture = new TapGestureRecognizer();
			tapGesture.Tapped += GestureRecognizerTapped_Tapped;
			cellGrid.GestureRecognizers.Add(tapGesture);

			var rowGrid = new Grid
			{
				RowDefinitions = { new RowDefinition(GridLength.Auto) },
				VerticalOptions = LayoutOptions.StartAndExpand,
				HorizontalOptions = LayoutOptions.Fill,
				BackgroundColor = Colors.Transparent,
				Margin = new Thickness(0),
				Padding = new Thickness(0)
			};
			Grid.SetRow(rowGrid, 0);

			var rowFrame = new Frame
			{
				IsVisible = true,
				CornerRadius = 0f,
				Margin = new Thickness(0, 0, 10, 0),
				Padding = new Thickness(0),
				BackgroundColor = GetColorResource("colorLightGray_4"),
				HasShadow = false,
				BorderColor = GetColorResource("colorlightGray_5"),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Fill
			};
			Grid.SetRow(rowFrame, 0);

			var columnsGrid = new Grid
			{
				RowDefinitions = { new RowDefinition(GridLength.Auto) },
				ColumnDefinitions =
				{
					new ColumnDefinition(GridLength.Star),
					new ColumnDefinition(GridLength.Star),
					new ColumnDefinition(GridLength.Star),
					new ColumnDefinition(GridLength.Star)
				},
				VerticalOptions = LayoutOptions.Fill,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};

			columnsGrid.Children.Add(CreateCellLabel("product", 0));
			columnsGrid.Children.Add(CreateCellLabel("minQuantity", 1));
			columnsGrid.Children.Add(CreateCellLabel("maxQuantity", 2));
			columnsGrid.Children.Add(CreateCellLabel("points", 3));

			// Only columns 0–2 get a divider, aligned to their end edge, so three lines fall
			// between the four columns and none after the last.
			columnsGrid.Children.Add(CreateColumnDivider(0));
			columnsGrid.Children.Add(CreateColumnDivider(1));
			columnsGrid.Children.Add(CreateColumnDivider(2));

			rowFrame.Content = columnsGrid;
			rowGrid.Children.Add(rowFrame);
			cellGrid.Children.Add(rowGrid);

			return new ViewCell { View = cellGrid };
		});
	}

	private static Label CreateCellLabel(string bindingPath, int column)
	{
		var label = new Label
		{
			Padding = new Thickness(10, 0, 10, 0),
			FontSize = 14,
			FontFamily = "Metropolis-SemiBold",
			VerticalOptions = LayoutOptions.Center
		};
		// The path is relative to the cell's BindingContext, so the item must expose a property
		// with this name or the label stays empty.
		label.SetBinding(Label.TextProperty, bindingPath);
		Grid.SetRow(label, 0);
		Grid.SetColumn(label, column);
		return label;
	}

	private static BoxView CreateColumnDivider(int column)
	{
		var divider = new BoxView
		{
			BackgroundColor = Colors.DarkSlateGray,
			WidthRequest = 1,
			HorizontalOptions = LayoutOptions.EndAndExpand,
			VerticalOptions = LayoutOptions.FillAndExpand
		};
		Grid.SetColumn(divider, column);
		return divider;
	}

	private Color GetColorResource(string key)
	{
		// A key in the page's own resources takes precedence over the same key in the
		// application's resources.
		if (Resources.TryGetValue(key, out var value)
			|| (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value)))
		{
			// The cast throws if the resource found under this key is not a Color.
			return (Color)value;
		}
		throw new KeyNotFoundException($"StaticResource not found for key {key}");
	}
}
