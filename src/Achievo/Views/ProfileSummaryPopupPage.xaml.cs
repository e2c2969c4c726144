/*
 * Shows a popup that summarizes a user's points: totals are passed into the constructor, the
 * balance comes from the shared ApiUrl.pointsData, and labels are translated from the cached
 * language list. On appearing, it asks the redemption service for the global menu to decide
 * whether redeeming is offered. Tapping the statement link or the redeem button removes the popup
 * and pushes the matching page onto the main navigation stack.
 */
using ALNERIO.Achievo.Models;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.DependencyServices;
using Akavache;
using System.Reactive.Linq;
using Microsoft.Maui.Controls;
using Application = Microsoft.Maui.Controls.Application;
using Newtonsoft.Json;
using static ALNERIO.Achievo.Constants.AppConstants;

namespace ALNERIO.Achievo.Views;

public partial class ProfileSummaryPopupPage
{
    public ProfileSummaryPopupPage(PointsSummary points)
    {
        InitializeComponent();
        getLanguage();
        var nfi = new System.Globalization.NumberFormatInfo();
        nfi.CurrencyGroupSeparator = ",";
        nfi.CurrencySymbol = string.Empty;
        // C0 with an empty currency symbol and a comma group separator gives whole numbers with
        // thousands grouping, so 12345 is shown as "12,345".
        redeem.Text = string.Format(nfi, "{0:C0}", points.totalRedeemed);
        earned.Text = string.Format(nfi, "{0:C0}", points.totalEarned);
        pointbal.Text = ApiUrl.pointsData?.endingBalance.ToString();
    }

    protected override async void OnAppearing()
    {
        try
        {
            var serviceResponse = await App.redemptionService.GetGlobalMenu();
            if (serviceResponse.StatusCode.Equals(HttpStatusCode.OK))
            {
                var _globalMenu = JsonConvert.DeserializeObject<GlobalMenu>(serviceResponse.Content);

                // The redeem button is hidden only when the menu offers neither experiences nor
                // merchandise; a failed request or a non-OK status leaves it visible.
                if (!_globalMenu.experience && !_globalMenu.merchandise)
                {
                    RedeemBtn.IsVisible = false;
                }
            }
        }
        catch (Exception)
        {
        }
    }

    async void getLanguage()
    {
        try
        {
            ApiUrl.MultiLanguage = JsonConvert.DeserializeObject<List<Language>>(ApiUrl.ApiLanguageJson);
            var CultureItem = ApiUrl.MultiLanguage;
            if (!string.IsNullOrEmpty(Global.userdata.culture))
            {
                // The culture names are matched case-insensitively by lowering both sides. If
                // nothing matches, the labels keep the text set in XAML.
                ApiUrl.SelectedCultureTrans = CultureItem.ToList().Where(x => x.CultureName.ToLower() == Global.userdata.culture.ToLower()).FirstOrDefault();
                if (ApiUrl.SelectedCultureTrans != null)
                {
                    BalanceText.Text = ApiUrl.SelectedCultureTrans.YourBalancePoints;
                    RedeemedTitle.Text = ApiUrl.SelectedCultureTrans.RedeemedHeaderTrans;
                    EarnedTitle.Text = ApiUrl.SelectedCultureTrans.EarnedHeaderTrans;
                    RedeemBtn.Text = ApiUrl.SelectedCultureTrans.RedeemNow;
                    ViewPointsStLink.Text = ApiUrl.SelectedCultureTrans.PointsStatementLinkTrans;
                }
            }
            else
            {
                Console.WriteLine("failed language");
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    async void CloseTapped(object sender, EventArgs e)
    {
        await Mopups.Services.MopupService.Instance.PopAsync(true);
    }

    async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
    {
        try
        {
            // The popup is removed before the statement page is pushed, so the new page is not
            // opened beneath it.
            Mopups.Services.MopupService.Instance.RemovePageAsync(this, true);
            Application.Current.MainPage.Navigation.PushAsync(new PointsStatement());
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    private void CloseTapped(object sender, TappedEventArgs e)
    {
    }

    /// <summary>
    /// Online access always counts as available. Offline, the key is read from the user-account
    /// cache; any exception, such as a missing key, reports false.
    /// </summary>
    private async Task<bool> isOfflineDataAvailableAsync(string objectKey)
    {
        try
        {
            if (AppConstants.NetworkStatus == Microsoft.Maui.Networking.NetworkAccess.Internet)
            {
                return true;
            }

            await BlobCache.UserAccount.GetObject<string>(objectKey);

            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    private async void RedeemBtn_Clicked(object sender, System.EventArgs e)
    {
        try
        {
            var redeemStatus = await isOfflineDataAvailableAsync("Redemption");
            if (redeemStatus)
            {
                // Redeeming goes ahead only when there is internet access or a cached "Redemption"
                // entry. Otherwise a toast asks the user to try again.
                Mopups.Services.MopupService.Instance.RemovePageAsync(this, true);
                await Application.Current.MainPage.Navigation.PushAsync(new RedeemWebviewPage());
            }
            else
            {
                DependencyService.Get<IToast>().ShowToastMsg("Something Went Wrong Please try Again Later");
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }
}
