/*
 * Routes home-menu selections to their pages and decides whether notification data can be shown
 * while offline. checkAccessAsync opens the two history and registration pages directly, and sends
 * every other menu name through isOfflineDataAvailableAsync. When no cached notifications exist,
 * it shows a translated toast instead. isOfflineAsync hands updateOfflineState to the main thread.
 */
using Akavache;
using System;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.Views;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.DependencyServices;
using ReactiveUI;
using static ALNERIO.Achievo.Constants.AppConstants;
using Device = Microsoft.Maui.Controls.Device;
using CommunityToolkit.Maui.Views;
using System.Runtime.CompilerServices;

namespace ALNERIO.Achievo.ViewModels
{
    public partial class HomeViewModel : ReactiveObject
    {
        private async void checkAccessAsync(string menuNme)
        {
            // The match ignores case because both sides are compared in lower case, so "Claim
            // History" also matches.
            if (menuNme.ToLower().Equals("claim history"))
                await Application.Current.MainPage.Navigation.PushAsync(new SalesHistoryPage());
            else if (menuNme.ToLower().Equals("self registration"))
                await Application.Current.MainPage.Navigation.PushAsync(new SelfRegistrationPage());
            else
                if (await isOfflineDataAvailableAsync("GetAllNotifications"))
                    await Application.Current.MainPage.Navigation.PushAsync(new NotificationListPage());
            else
                DependencyService.Get<IToast>().ShowToastMsg(ApiUrl.SelectedCultureTrans.CachecTrans);

        }
        private async void isOfflineAsync()
        {
            try
            {
                // The catch below only sees errors raised while scheduling the call, not errors
                // thrown later inside updateOfflineState.
                MainThread.BeginInvokeOnMainThread(updateOfflineState);
            }
            catch (Exception ex)
            {

                Console.WriteLine(ex);
            }

        }

        private async Task<bool> isOfflineDataAvailableAsync(string objectKey)
        {
            try
            {
                // When the device is online, the cache is not read at all.
                if (AppConstants.NetworkStatus == Microsoft.Maui.Networking.NetworkAccess.Internet)
                {
                    return true;
                }

                // The value read is discarded; only whether the read succeeds matters, and any
                // exception, such as one for a missing key, gives false.
                await BlobCache.UserAccount.GetObject<string>(objectKey);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
    }
}
