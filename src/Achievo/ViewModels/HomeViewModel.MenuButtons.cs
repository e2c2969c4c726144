/*
 * Handles taps on the home screen's menu buttons, each sending the user to a different page. Most
 * handlers first ask isOfflineDataAvailableAsync whether a key is available, built from a fixed
 * name or from a GUID pulled out of the menu item's URL. Only when it is do they push a page onto
 * the main page's navigation stack; otherwise they show a toast, mostly with the translated text
 * from the selected culture. The claim handler instead reads the invoice claim configuration from
 * the claim service to choose between a fresh upload flow and the invoice history. Some handlers
 * set shared static state that the target page can read, so those assignments come before the
 * push.
 */
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.DependencyServices;
using ALNERIO.Achievo.Models;
using static ALNERIO.Achievo.Models.Global;
using ALNERIO.Achievo.Pages;
using ALNERIO.Achievo.Util;
using ALNERIO.Achievo.Views;
using ReactiveUI;
using System.Collections.ObjectModel;
using System.Text.Json;
using static ALNERIO.Achievo.Constants.AppConstants;

namespace ALNERIO.Achievo.ViewModels
{
    public partial class HomeViewModel : ReactiveObject
    {
        async Task claimBtnTapped()
        {
            var serviceResult = await App.claimService.GetClaimConfigInfo(AppConstants.Settings.InvoiceClaimConfig);
            // The service result's content is parsed as JSON into a ClaimConfiguration, and its
            // upload flag picks the branch below.
            var versionInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<ALNERIO.Achievo.Models.Claim.ClaimConfiguration>(serviceResult.Content);
            if (versionInfo.cliamRequiresInvoiceUpload)
            {
                // Resets the shared line item list to an empty collection, so a new upload starts
                // without items left over from an earlier claim.
                AppConstants.ClaimItems.lineItems = new ObservableCollection<InvoiceSubsmissionRequestModel.InvoiceSubmissionRequest.SalesLineItem>();
                // NavigationAnimation is queued onto the main thread rather than awaited, so this
                // method returns without waiting for it to finish.
                MainThread.BeginInvokeOnMainThread(NavigationAnimation);
            }
            else
            {
                await Application.Current.MainPage.Navigation.PushAsync(new InvoiceHistoryContentPage());
            }
        }
        async void uttMainBtn(MenuModel.MenuItem menu)
        {
            // The cache key below includes the GUID from the menu URL, so each claim's approval
            // summary is checked on its own.
            string claimGuid = StringUtil.ExtractGuid(menu.Url);
           if(await isOfflineDataAvailableAsync($"GetInoviceClaimApprovalSummary_{claimGuid}"))
            {
                await Application.Current.MainPage.Navigation.PushAsync(new InvoiceApprovalContentPage(claimGuid));
            }
            else
            {
                DependencyService.Get<IToast>().ShowToastMsg(ApiUrl.SelectedCultureTrans.CachecTrans);
            }
           
        }

        async void invoiceDetailsBtnTapped(MenuModel.MenuItem menu = null)
        {
            StringUtil.ExtractGuid(menu?.Url);
            if(await isOfflineDataAvailableAsync("AddInvoicePageVisited"))
            {
                // The flag is set before the push so AddInvoicePage can tell it was opened
                // straight from the home menu. The page is given a null first argument and an
                // empty string.
                IsNavigatedDirectlyToAddInvoicePage.isNavigatedDirectly = true;
                await Application.Current.MainPage.Navigation.PushAsync(new AddInvoicePage(null, ""));
            }
            else
            {
                DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.CachecTrans);
            }
           
        }
        async void settingsBtnTapped()
        {
            if (await isOfflineDataAvailableAsync("SettingsPage_offlineData"))
            {
                
                Application.Current.MainPage.Navigation.PushAsync(new SettingsPage());
                
            }
          
            else
            {
                DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.CachecTrans);
            }
        }
        async void invoiceClaimConfigBtnTapped(MenuModel.MenuItem menu)
        {
            if (await isOfflineDataAvailableAsync("InvoiceClaimConfig"))
            {
                // Stores the GUID from the menu URL in shared static state for
                // CouponHistoryContentPage, which takes no constructor arguments.
                Global.salesClaimURL.invoiceClaimUrl=Global.salesClaimURL.invoiceClaimUrl = StringUtil.ExtractGuid(menu.Url);
                await Application.Current.MainPage.Navigation.PushAsync(new CouponHistoryContentPage());

            }

            else
            {
                DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.CachecTrans);
            }
        }
       
        async void invoiceScanBtnTapped()
        {
            if (await isOfflineDataAvailableAsync("SubmitClaimResponse"))
            {

                // Camera permission is checked first and requested only when it is not already
                // granted. DealerSelection opens only if the final status is granted; otherwise a
                // fixed English toast is shown.
                var cameraStatus = await Permissions.CheckStatusAsync<Permissions.Camera>();
                if (cameraStatus != PermissionStatus.Granted)
                {
                    cameraStatus = await Permissions.RequestAsync<Permissions.Camera>();
                }
                if (cameraStatus == PermissionStatus.Granted)
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new DealerSelection());
                }
                else
                {
                    DependencyService.Get<IToast>().ShowToastMsg("Unable to take picture.");
                }
            }
            else
            {
                DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.CachecTrans);
            }


        }
        async void saImgTapped(MenuModel.MenuItem menu)
        {
            try
            {
                // The same GUID is used as the suffix of the CMS cache key and as the page
                // argument, along with the menu item's name.
                string climaGuid = StringUtil.ExtractGuid(menu.Url);
                if (await isOfflineDataAvailableAsync($"CMS_{climaGuid}"))
                {
                    
                    await Application.Current.MainPage.Navigation.PushAsync(new AboutUSContentPage(climaGuid, menu.Name));

                }
                else
                {
                    DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.CachecTrans);
                }
            }
            catch (Exception ex)
            {
                // Any exception from extracting the GUID, from the check or from navigation is
                // written to the console and not rethrown.
                Console.WriteLine(ex);
            }
        }
        //Coupon Redemption Button
        async void crimgTapped()
        {
            if (await isOfflineDataAvailableAsync("Redemption"))
            {
                await Application.Current.MainPage.Navigation.PushAsync(new RedeemWebviewPage());
            }
            else
            {
                // Unlike the other handlers, the failure toast here is a fixed English message
                // rather than the translated cache text.
                DependencyService.Get<IToast>().ShowToastMsg("Something Went Wrong Please try Again Later");
            }
        }
       
    }
}
