using ALNERIO.Achievo.ViewModels;
using Mopups.Services;

namespace ALNERIO.Achievo.Views;

public partial class SalesHistoryPage : ReactiveContentPage<SalesHistoryPageViewModel>
{
    /// <summary>
    /// Sales claim history: yearly chart, unclaimed and claimed sales grouped by date of sale, and
    /// the claim, challenge and resolve actions. The view model starts loading when it is created.
    /// </summary>
    public SalesHistoryPage()
    {
        InitializeComponent();

        // The year picker offers the current year and the two before it, oldest first, with the
        // current year preselected; this is set before the view model exists, so the change
        // handler's catch absorbs the first call.
        string thisYear = DateTime.Now.ToString("yyyy");
        comboBox.ItemsSource = new List<string> { DateTime.Now.AddYears(-2).ToString("yyyy"), DateTime.Now.AddYears(-1).ToString("yyyy"), thisYear };
        comboBox.SelectedItem = thisYear;

        ViewModel = new SalesHistoryPageViewModel();
    }

    private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            // A new year resets the chart to claimed value before it is redrawn.
            swtchChart.IsToggled = false;
            var picker = sender as Picker;
            ViewModel.SelectedLanguageCommand(picker.SelectedItem.ToString());
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    /// <summary>
    /// The switch flips the chart between claimed value and claimed quantity.
    /// </summary>
    private void swtchChart_Toggled(object sender, ToggledEventArgs e)
    {
        ViewModel?.ExecuteChartDataSet();
    }

    /// <summary>
    /// A tap on a sale's check box; its ClassId carries the sale id.
    /// </summary>
    private void Check_Tapped(object sender, TappedEventArgs e)
    {
        var sale = ViewModel.ListView((sender as View).ClassId);
        if (sale != null)
        {
            ViewModel.ExecuteTheClaimCheckedCommand(sale);
        }
    }

    /// <summary>
    /// A tap on a date header checks or clears every sale of that date; its ClassId carries the
    /// group's date.
    /// </summary>
    private void GroupCheck_Tapped(object sender, TappedEventArgs e)
    {
        ViewModel.ExecuteTheGroupClaimCheckedCommand((sender as View).ClassId);
    }

    private void Claim_Clicked(object sender, EventArgs e)
    {
        ViewModel.ExecuteClaimCommand((sender as Button).ClassId);
    }

    private async void Challenge_Clicked(object sender, EventArgs e)
    {
        try
        {
            ChallengePopupPage challengePage = new ChallengePopupPage((sender as Button).ClassId, "SalesClaim");
            challengePage.Disappearing += Popup_Disappearing;
            await MopupService.Instance.PushAsync(challengePage, true);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    private async void Resolve_Clicked(object sender, EventArgs e)
    {
        try
        {
            ResolvePopupPage resolvePage = new ResolvePopupPage((sender as Button).ClassId);
            resolvePage.Disappearing += Popup_Disappearing;
            await MopupService.Instance.PushAsync(resolvePage, true);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    private async void Filter_Tapped(object sender, EventArgs e)
    {
        try
        {
            FilterPage filterPage = new FilterPage("SalesClaim");
            filterPage.Disappearing += Popup_Disappearing;
            await MopupService.Instance.PushAsync(filterPage, true);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    /// <summary>
    /// After a challenge, a resolution or a filter change the sales list is fetched again; the
    /// claim service reads the filter the popup left in AppConstants.Settings.SalesClaimFilter.
    /// </summary>
    private void Popup_Disappearing(object sender, EventArgs e)
    {
        ViewModel.GetSalesClaim();
    }
}
