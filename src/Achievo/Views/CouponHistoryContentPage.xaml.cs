using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.DependencyServices;
using ALNERIO.Achievo.Service.Services.Networking;
using ALNERIO.Achievo.ViewModels;
using Mopups.Services;
using Newtonsoft.Json;
using static ALNERIO.Achievo.Models.Claim;

namespace ALNERIO.Achievo.Views;

public partial class CouponHistoryContentPage : ReactiveContentPage<CouponHistoryContentPageModel>
{
    /// <summary>
    /// Coupon claim history: claimed total, yearly bar chart and the claims grouped by date. The
    /// view model starts loading as soon as it is created.
    /// </summary>
    public CouponHistoryContentPage()
    {
        InitializeComponent();
        ViewModel = new CouponHistoryContentPageModel();
    }

    private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            // The chart is redrawn for the picked year.
            var picker = sender as Picker;
            ViewModel.SelectedLanguageCommand(picker.SelectedItem.ToString());
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    /// <summary>
    /// Starts a new invoice claim (ExecuteNavigateCommand) with an empty line-item list.
    /// </summary>
    private void AddInvoice_Tapped(object sender, EventArgs e)
    {
        AppConstants.ClaimItems.lineItems = new System.Collections.ObjectModel.ObservableCollection<Models.InvoiceSubsmissionRequestModel.InvoiceSubmissionRequest.SalesLineItem>();
        ViewModel.ExecuteNavigateCommand();
    }

    private async void Filter_Tapped(object sender, EventArgs e)
    {
        try
        {
            FilterPage filterPage = new FilterPage("CouponHistory");
            // The history reloads when the filter popup closes.
            filterPage.Disappearing += FilterPage_Disappearing;
            await MopupService.Instance.PushAsync(filterPage, true);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    /// <summary>
    /// Reloads the history with the search filter the popup left in AppConstants.Settings.
    /// </summary>
    private void FilterPage_Disappearing(object sender, EventArgs e)
    {
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            try
            {
                var response = await App.claimService.GetCouponClaimHistory(AppConstants.Settings.SearchFilter);
                if (NetworkConnector.CheckForOfflineData(response.Content))
                {
                    DependencyService.Get<IToast>().ShowToastMsg("The requested page has no offline cached to show in offline mode!");
                    return;
                }
                var couponHistory = JsonConvert.DeserializeObject<ClaimCouponHistoryList>(response.Content);
                ViewModel.GetDataByDate(couponHistory?.items);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        });
    }
}
