/*
 * Builds a performance hub page from a hub component id, a guid, a title, an optional banner image
 * and optional HTML promotion content. The constructor loads the XAML, gives both target lists one
 * item template, creates the view model, and sets the banner, promotion visibility and title
 * directly. Labels, visibility flags, chart data and sizes, the leaderboard and commands are wired
 * to view model properties only when the page activates, and those subscriptions are disposed on
 * deactivation. The add button hands navigation to the view model.
 */
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.ViewModels;
using Microcharts;
using Microcharts.Maui;
using Microsoft.Maui.Controls.PlatformConfiguration;
using ReactiveUI;
using System.Reactive.Disposables;
using System.Runtime.Intrinsics.X86;
using Application = Microsoft.Maui.Controls.Application;
using BarChart = Microcharts.BarChart;
using Ellipse = Microsoft.Maui.Controls.Shapes.Ellipse;

namespace ALNERIO.Achievo.Views;

public partial class PerformanceHubPage : ReactiveContentPage<PerformanceHubPageViewModel>
{
	public PerformanceHubPage(string HubComponentId, string guid
		, string pageTitle, ImageSource selectedBackgroundImage, string htmlContent)
    {
        try
        {
			
			InitializeComponent();
			// Both target lists get the same template instance, so their items look alike; which
			// list shows is decided later by IsTargetVisible and IsTargetVisibleSingle.
			TargetList.ItemTemplate = TargetListSingle.ItemTemplate = CreateGoalTemplate();

			// The view model gets the id, guid and title but not the image or HTML, and it must
			// exist before the activation bindings below run.
			ViewModel = new PerformanceHubPageViewModel(HubComponentId, guid, pageTitle);
			try
			{
				if (selectedBackgroundImage != null)
				{
                    banner.Source = selectedBackgroundImage;
                }

                // A null or empty HTML string hides the promotion web view; its source is still
                // assigned on activation.
                if (string.IsNullOrEmpty(htmlContent))
				{
					PromotionContent.IsVisible = false;
				}
				else
				{
					PromotionContent.IsVisible = true;
				}
            }
			catch (Exception ex)
			{
				
			}
			
			
			promotionName.Text = pageTitle;
			this.WhenActivated(disposable =>
			{
				// Runs on every activation, so the promotion HTML is reloaded each time the page
				// becomes active again.
				PromotionContent.Source = new HtmlWebViewSource { Html = htmlContent };
				// Each Bind is two-way, and DisposeWith ties the subscription to this activation
				// so it ends when the page deactivates.
				this.Bind(ViewModel, vm => vm.Achieved, v => v.Achieved.Text)
					.DisposeWith(disposable);
				this.Bind(ViewModel, vm => vm.HighestTarget, v => v.HighestTarget.Text)
					.DisposeWith(disposable);
				this.Bind(ViewModel, vm => vm.DaystoGo, v => v.DaystoGo.Text)
					.DisposeWith(disposable);

				// IsLineChartVisible drives the grid named ChartViewBarGrid, while the line chart
				// data itself feeds ChartviewBar further down.
				this.Bind(ViewModel, vm => vm.IsLineChartVisible, v => v.ChartViewBarGrid.IsVisible)
					.DisposeWith(disposable);
				this.Bind(ViewModel, vm => vm.IsLoaderVisible, v => v.loaderView.IsVisible)
					.DisposeWith(disposable);
				this.Bind(ViewModel, vm => vm.IsContentVisible, v => v.ContentBlk.IsVisible)
					.DisposeWith(disposable);

				this.Bind(ViewModel, vm => vm.AchievedAmount, v => v.AchievedAmt.Text)
					.DisposeWith(disposable);
				// Both lists share the ContestTargets collection one-way, since items only flow
				// from the view model to the view.
				this.OneWayBind(ViewModel, vm => vm.ContestTargets, v => v.TargetList.ItemsSource)
					.DisposeWith(disposable);
				this.OneWayBind(ViewModel, vm => vm.ContestTargets, v => v.TargetListSingle.ItemsSource)
					.DisposeWith(disposable);
			    // DaysToGo and DaystoGo are separate view model properties feeding the labels
			    // Daystogo and DaystoGo.
			    this.Bind(ViewModel, vm => vm.DaysToGo, v => v.Daystogo.Text)
					.DisposeWith(disposable);
				this.Bind(ViewModel, vm => vm.TotalTarget, v => v.totalTarget.Text)
					.DisposeWith(disposable);
				this.Bind(ViewModel, vm => vm.EndDate, v => v.endDate.Text)
					.DisposeWith(disposable);
				this.Bind(ViewModel, vm => vm.ProfileImage, v => v.profileBtn.Source)
					.DisposeWith(disposable);
				this.Bind(ViewModel, vm => vm.IsEmptyTargetVisible, v => v.emptyTarget.IsVisible)
					.DisposeWith(disposable);
				this.Bind(ViewModel, vm => vm.IsTargetVisible, v => v.TargetList.IsVisible)
					.DisposeWith(disposable);
				this.Bind(ViewModel, vm => vm.IsTargetVisibleSingle, v => v.TargetListSingle.IsVisible)
					.DisposeWith(disposable);
				// Chart contents and their HeightRequest both come from the view model, so it
				// controls how tall each chart is drawn.
				this.OneWayBind(ViewModel, vm => vm.BarChartValue, x => x.barChart.Chart)
					.DisposeWith(disposable);
				this.OneWayBind(ViewModel, vm => vm.BarChartHeightRequest, x => x.barChart.HeightRequest)
					.DisposeWith(disposable);
				this.OneWayBind(ViewModel, vm => vm.LineChartValue, x => x.ChartviewBar.Chart)
					.DisposeWith(disposable);
				this.OneWayBind(ViewModel, vm => vm.LineChartHeightRequest, x => x.ChartviewBar.HeightRequest)
					.DisposeWith(disposable);

				this.OneWayBind(ViewModel, vm => vm.BackButtonCommand, D => D.backBtn.Command)
					.DisposeWith(disposable);
				this.OneWayBind(ViewModel, vm => vm.LeagueItems, x => x.leaderboardLst.ItemsSource)
				.DisposeWith(disposable);
				this.Bind(ViewModel, vm => vm.LeaderBoardHeight, x => x.leaderboardLst.HeightRequest)
					.DisposeWith(disposable);
				this.Bind(ViewModel, vm => vm.LeaderBoardframeVisible, x => x.leaderboardframe.IsVisible)
					.DisposeWith(disposable);

				// MONTHLY PERFORMANCE
				this.Bind(ViewModel, vm => vm.MonthlyPerformanceVisible, x => x.monthlyPerformance.IsVisible)
					.DisposeWith(disposable);

				// TARGET LIST
				this.Bind(ViewModel, vm => vm.TargetListHeight, x => x.TargetList.HeightRequest)
					.DisposeWith(disposable);
				this.Bind(ViewModel, vm => vm.EmptyTargetHeight, x => x.emptyTarget.HeightRequest)
					.DisposeWith(disposable);

				this.OneWayBind(ViewModel, vm => vm.ScanCouponCommand, x => x.scanBtn.Command)
					.DisposeWith(disposable);
			});

		}
		catch (Exception ex)
        {

        }
    }

    private void addBtn_Clicked(object sender, EventArgs e)
    {
		// The add button calls the view model method directly from this click handler instead of
		// through a bound command.
		ViewModel.ExecuteNavigateCommand();
    }
}
