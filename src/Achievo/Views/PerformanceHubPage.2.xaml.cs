/*
 * Pushes a performance summary view model into this page's named controls: while the page is
 * active, reactive bindings feed loading state, targets, dates, charts, leaderboard and promotion
 * data into them. The back tap pops the page, and the add button opens a scan page that shares the
 * same view model.
 */
using ALNERIO.Achievo.ViewModels;
using ReactiveUI;
using ReactiveUI.Maui;
using System.Reactive.Disposables;

namespace ALNERIO.Achievo.Views;

public partial class PerformanceHubPage : ReactiveContentPage<PerformanceHubPageViewModel>
{

    public PerformanceHubPage(PerformanceHubPageViewModel viewModel)
    {
        InitializeComponent();

        // Each subscription is added to d, so it is disposed when the page deactivates and
        // recreated on the next activation.
        this.WhenActivated(d =>
        {
            //Bind to our viewmodel here
            viewModel.WhenAnyValue(v => v.IsLoading).BindTo(this, v => v.loaderView.IsVisible).DisposeWith(d);

            // Only the first promotion is shown; a null or empty list leaves the previous name and
            // content on screen.
            viewModel.WhenAnyValue(v => v.PerformanceSMY.Promotions).Subscribe(val => {
                if (val != null && val.Count > 0)
                {
                    promotionName.Text = val[0].Name;
                    PromotionContent.Source = new HtmlWebViewSource { Html = val[0].Content, BaseUrl = null };
                }
            
            }).DisposeWith(d);
            viewModel.WhenAnyValue(v => v.PerformanceSMY.HighestTarget).BindTo(this, v => v.HighestTarget.Text).DisposeWith(d);
            viewModel.WhenAnyValue(v => v.PerformanceSMY.TotalTarget).BindTo(this, v => v.totalTarget.Text).DisposeWith(d);
            viewModel.WhenAnyValue(v => v.startDate).BindTo(this, v => v.Daystogo.Text).DisposeWith(d);
            viewModel.WhenAnyValue(v => v.endDate).BindTo(this, v => v.endDate.Text).DisposeWith(d);
            viewModel.WhenAnyValue(v => v.PerformanceSMY.Achieved).BindTo(this, v => v.AchievedAmt.Text).DisposeWith(d);
            viewModel.WhenAnyValue(v => v.ShowForTargetVisible).BindTo(this, v => v.ChartViewBarGrid.IsVisible).DisposeWith(d);

            // The same target collection feeds both the single and the full list.
            viewModel.WhenAnyValue(v => v.EmployeeTargets).BindTo(this, v => v.TargetListSingle.ItemsSource).DisposeWith(d);
            viewModel.WhenAnyValue(v => v.EmployeeTargets).BindTo(this, v => v.TargetList.ItemsSource).DisposeWith(d);
            viewModel.WhenAnyValue(v => v.BarChartLime).BindTo(this, v => v.ChartviewBar.Chart).DisposeWith(d);
            viewModel.WhenAnyValue(v => v.ShowForNoTarget).BindTo(this, v => v.emptyTarget.IsVisible).DisposeWith(d);
            viewModel.WhenAnyValue(v => v.EmployeeCycle).BindTo(this, v => v.monthlyPerformance.IsVisible).DisposeWith(d);
            viewModel.WhenAnyValue(v => v.LimeLineChart).BindTo(this, v => v.barChart.Chart).DisposeWith(d);

            viewModel.WhenAnyValue(v => v.LeaderBoard).BindTo(this, v => v.leaderboardframe.IsVisible).DisposeWith(d);

            viewModel.WhenAnyValue(v => v.LeaderBoard).BindTo(this, v => v.leaderboardLst.ItemsSource).DisposeWith(d);
            viewModel.WhenAnyValue(v => v.ShowInfoForAchiever).BindTo(this, v => v.GridInfo.IsVisible).DisposeWith(d);


        });

        // The activation block uses the constructor argument, not the ViewModel property, so this
        // assignment order does not affect it.
        BindingContext = ViewModel = viewModel;
    }

    public async void image_Tapped(object sender, EventArgs e)
    {
        await Navigation.PopAsync();
    }

    private async void addBtn_Clicked(object sender, EventArgs e)
    {
        // The cast relies on BindingContext still being the view model set in the constructor; the
        // scan page gets that same instance.
        await Navigation.PushAsync(new ScanProductPage((PerformanceHubPageViewModel)BindingContext));
    }
}
