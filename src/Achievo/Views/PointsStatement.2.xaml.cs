/*
 * Code-behind for a points statement page. When the page activates, it binds the back command and
 * the points total. It also attaches a command to the apply button that reads the year and month
 * pickers, passes them and a page element to the view model, and runs the monthly fetch.
 * Activation also starts a history count load and refreshes points. A row template pairs date and
 * count labels, taking its style from page resources first and then application resources.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using ALNERIO.Achievo.ViewModels;
using ReactiveUI;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace ALNERIO.Achievo.Views;

public partial class PointsStatement : ReactiveContentPage<PointsStatementViewModel>
{
	public PointsStatement()
	{
		InitializeComponent();

		// Bindings made here are disposed with d when the page deactivates, so each activation
		// builds them again.
		this.WhenActivated(d =>
		{
			this.BindCommand(ViewModel, vm => vm.GoBack, v => v.GoBack).DisposeWith(d);
			this.OneWayBind(ViewModel, vm => vm.Points, v => v.TextPoints_2, pts => pts.ToString()).DisposeWith(d);

			var applyMonthYearCommand = ReactiveCommand.Create(() =>
                    {
						// Needs a selected year whose text parses as an integer; otherwise this
						// throws.
						int year = int.Parse(this.PIW_yearPicker.SelectedItem.ToString());
						// SelectedIndex is zero-based, so the first entry (index 0) becomes month
						// 1.
						int month = this.PIW_monthPicker.SelectedIndex + 1;

						var args = new MonthYearLookupArgs
						{
							Month = month,
							Year = year,
						};

						this.ViewModel.PointsByMonthAndYear = this.PointsByMonthAndYear;
						this.ViewModel.YearAndMonthToLookup = args;

						this.ViewModel.FetchPointsByMonthAndYear.Execute(args);

						if (this.ViewModel.PointsHistorySource == null || this.ViewModel.PointsHistorySource.Count == 0)
							this.LastPage.Text = "";
						
						// Returns the list to its first item after each apply.
						this.CollectionView.ScrollTo(0);
                    });
			this.ApplyMonthYear.Command = applyMonthYearCommand;

			_ = this.PointHistoryCollectionView.GetPointHistoryCountAsync();
			this.ViewModel.RefreshPoints.Execute(null);
		});
    }

	private DataTemplate CreateCountByDateTemplate()
	{
		return new DataTemplate(() =>
		{
			var grid = new Grid();
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			var dateLabel = new Label
			{
				Padding = new Thickness(30, 0, 0, 0),
				HorizontalOptions = LayoutOptions.StartAndExpand,
				Style = FindStyle("labelForSalesTotalCount"),
			};
			dateLabel.SetBinding(Label.TextProperty, "dateTime");
			Grid.SetRow(dateLabel, 0);
			Grid.SetColumn(dateLabel, 0);
			grid.Children.Add(dateLabel);

			var countLabel = new Label
			{
				Padding = new Thickness(0, 0, 30, 0),
				HorizontalOptions = LayoutOptions.EndAndExpand,
				Style = FindStyle("labelForSalesTotalCount"),
			};
			countLabel.SetBinding(Label.TextProperty, "CountByDate");
			Grid.SetRow(countLabel, 0);
			Grid.SetColumn(countLabel, 1);
			grid.Children.Add(countLabel);

			var border = new Border
			{
				BackgroundColor = Color.FromArgb("#EDEEF1"),
				Padding = new Thickness(0, 10, 0, 0),
				HeightRequest = 25,
				Stroke = new SolidColorBrush(Color.FromArgb("#DDDDDD")),
				StrokeThickness = 2,
				Content = grid,
			};

			return new ViewCell { View = border };
		});
	}

	/// <summary>
	/// Returns null when neither dictionary holds the key or the value found is not a Style.
	/// </summary>
	private Style FindStyle(string key)
	{
		if (Resources != null && Resources.TryGetValue(key, out var local))
			return local as Style;
		if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var shared))
			return shared as Style;
		return null;
	}
}
