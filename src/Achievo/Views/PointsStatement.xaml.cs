/*
 * Code-behind for a points statement page with an earned tab and a redeemed tab. The constructor
 * creates the view model, and on each activation it binds the tab commands, the tab visibility
 * flags, both list sources and the empty-state labels. Those bindings are disposed when the page
 * deactivates. The filter taps open a date popup, and when the popup closes with both dates
 * chosen, the matching tab's statement is loaded again. A code-built cell template shows a
 * bordered two-column date and count row, styled through a resource lookup that checks the page
 * first and then the app.
 */
namespace ALNERIO.Achievo.Views;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using ReactiveUI.Maui;
using System.Reactive.Disposables;
using ALNERIO.Achievo.Constants;
using Mopups.Services;
using DataGrid = Maui.DataGrid.DataGrid;
using DashboardViewModel = ALNERIO.Achievo.ViewModels.PointsStatementViewModel;

public partial class PointsStatement: ReactiveContentPage<DashboardViewModel>
{
	public PointsStatement()
	{
		InitializeComponent();
		// The view model is assigned before WhenActivated, so the bindings have a source the first
		// time the page activates.
		ViewModel = new DashboardViewModel();

		// Each tab command is bound to both its active and inactive label, and each tab flag drives
		// the tab's view, underline and label pair.
		this.WhenActivated(d =>
		{
			this.OneWayBind(ViewModel, vm => vm.TheEarnedTabClicked, v => v.EarnedTabClicked.Command).DisposeWith(d);
			this.OneWayBind(ViewModel, vm => vm.TheEarnedTabClicked, v => v.EarnedTabClickedActive.Command).DisposeWith(d);
			this.OneWayBind(ViewModel, vm => vm.TheRedeemedTabClicked, v => v.RedeemedTabClicked.Command).DisposeWith(d);
			this.OneWayBind(ViewModel, vm => vm.TheRedeemedTabClicked, v => v.RedeemedTabClickedActive.Command).DisposeWith(d);

			this.OneWayBind(ViewModel, vm => vm.ShowEarnedTab, v => v.EarnedTabView.IsVisible).DisposeWith(d);
			this.OneWayBind(ViewModel, vm => vm.ShowEarnedTab, v => v.EarnedTabBoxView.IsVisible).DisposeWith(d);
			this.OneWayBind(ViewModel, vm => vm.ShowEarnedTab, v => v.EarnedTabTextActive.IsVisible).DisposeWith(d);
			// The other tab's inactive label follows this tab's flag, so the redeemed tab's
			// inactive text shows whenever the earned tab is shown.
			this.OneWayBind(ViewModel, vm => vm.ShowEarnedTab, v => v.RedeemedTabTextInactive.IsVisible).DisposeWith(d);
			this.OneWayBind(ViewModel, vm => vm.ShowRedeemedTab, v => v.RedeemedTabView.IsVisible).DisposeWith(d);
			this.OneWayBind(ViewModel, vm => vm.ShowRedeemedTab, v => v.RedeemedTabBoxView.IsVisible).DisposeWith(d);
			this.OneWayBind(ViewModel, vm => vm.ShowRedeemedTab, v => v.RedeemedTabTextActive.IsVisible).DisposeWith(d);
			this.OneWayBind(ViewModel, vm => vm.ShowRedeemedTab, v => v.EarnedTabInactive.IsVisible).DisposeWith(d);

			this.OneWayBind(ViewModel, vm => vm.ListOfPointsStatementEarned, v => v.pointsEarnedListView.ItemsSource).DisposeWith(d);
			this.OneWayBind(ViewModel, vm => vm.ListOfPointsStatementRedeemed, v => v.pointsRedeemedListView.ItemsSource).DisposeWith(d);
			// A true flag makes the empty-state label visible for that tab.
			this.OneWayBind(ViewModel, vm => vm.NoRecordMessageEarned, v => v.NoRecordLabelForEarned.IsVisible).DisposeWith(d);
			this.OneWayBind(ViewModel, vm => vm.NoRecordMessageRedeemed, v => v.NoRecordLabelForRedeemed.IsVisible).DisposeWith(d);
		});
	}

	/// <summary>
	/// This is an async void handler, so no caller can observe a failed PopAsync; the failure is
	/// caught here and written to the console.
	/// </summary>
	private async void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
	{
		try
		{
			await Navigation.PopAsync();
		}
		catch (Exception ex)
		{
			Console.WriteLine(ex);
		}
	}

	private void Filter_Tapped(object sender, TappedEventArgs e)
	{
		// Both filter taps share one popup path, and the flag only selects which statement gets
		// reloaded.
		OpenDateFilter(isEarned: true);
	}

	private void RedeemFilter_Tapped(object sender, TappedEventArgs e)
	{
		OpenDateFilter(isEarned: false);
	}

	/// <summary>
	/// Opens the date filter. When it closes with a from and a to date chosen, the tab's statement
	/// is loaded again for that range (AppConstants.Settings.FromDate/ToDate); otherwise the list
	/// stays as it is.
	/// </summary>
	private async void OpenDateFilter(bool isEarned)
	{
		try
		{
			FilterPage filterPage = new FilterPage("PointsStatement");
			// The handler is attached before the push so it is in place when the popup closes, and
			// it captures isEarned for that one popup.
			filterPage.Disappearing += (s, args) =>
			{
				// DateTime.MinValue marks a date that was never picked; for example, choosing only
				// a from date returns here, leaving the settings and the list unchanged.
				if (filterPage.ClaimFromDate == DateTime.MinValue || filterPage.ClaimToDate == DateTime.MinValue)
					return;
				AppConstants.Settings.FromDate = filterPage.ClaimFromDate;
				AppConstants.Settings.ToDate = filterPage.ClaimToDate;
				if (isEarned)
					ViewModel.getEarnedStatement(true);
				else
					ViewModel.getRedeemedStatement(true);
			};
			// The second argument asks Mopups to animate the popup.
			await MopupService.Instance.PushAsync(filterPage, true);
		}
		catch (Exception ex)
		{
			Console.WriteLine(ex);
		}
	}

	private void pointsEarnedListView_ItemTapped(object sender, ItemTappedEventArgs e)
	{
		// The statement rows open nothing; the tap only clears the selection.
		((ListView)sender).SelectedItem = null;
	}

	private void pointsRedeemedListView_ItemTapped(object sender, ItemTappedEventArgs e)
	{
		((ListView)sender).SelectedItem = null;
	}

	/// <summary>
	/// Each read of this property builds a new DataTemplate, and that template calls
	/// CreateCountByDateCell once for every cell it creates.
	/// </summary>
	internal DataTemplate CountByDateTemplate => new DataTemplate(CreateCountByDateCell);

	private ViewCell CreateCountByDateCell()
	{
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
		// The paths dateTime and CountByDate are resolved against each item's binding context, so
		// they must match the item's property names exactly, including case.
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

		// The border has a fixed height of 40 with 10 of top padding, which leaves about 30 for
		// the label row.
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
		// Page resources are checked before application resources. A missing key or a non-Style
		// value gives null, and the label then keeps its default style.
		if (Resources != null && Resources.TryGetValue(key, out var local) && local is Style localStyle)
			return localStyle;
		if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var shared) && shared is Style sharedStyle)
			return sharedStyle;
		return null;
	}
}
