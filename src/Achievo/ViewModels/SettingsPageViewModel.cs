using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.Service.Services.Networking;
using ALNERIO.Achievo.Views;
using Newtonsoft.Json;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using ReactiveUI;
using Sentry;
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
#if MOBILE
using Akavache;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;
#endif

namespace ALNERIO.Achievo.ViewModels
{ 
	public class SettingsPageViewModel: ReactiveObject
	{
        private bool isFpAvailable;
        private bool isToggled;
        private bool isFpVisible;
        public bool IsFpAvailable
        {
            get => isFpAvailable;
            set => this.RaiseAndSetIfChanged(ref isFpAvailable, value);

        }
        public bool IsToggled
        {
            get => isToggled;
            set => this.RaiseAndSetIfChanged(ref isToggled, value);
        }

        public bool IsFpVisible
        {
            get => isFpVisible;
            set => this.RaiseAndSetIfChanged(ref isFpVisible, value);
        }

        public ReactiveCommand<Unit, Unit> ChangePasswordCommand { get; }
        public ReactiveCommand<Unit, Unit> ChangeNotiPrefCommand { get; }
        public ReactiveCommand<Unit, Unit> BackButtonCommand { get; }

        public SettingsPageViewModel()
        {
#if MOBILE
            MainThread.BeginInvokeOnMainThread(async () =>
            {

                await BlobCache.UserAccount.InsertObject("SettingsPage_offlineData", "VisitedOnce");

                if (NetworkConnector.CheckForOfflineData("OfflineData_KeyNotFoundError"))
                {
                    DependencyService.Get<DependencyServices.IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.NoOffLineCached);
                    NetworkConnector.NavigateToPreviousPage();
                    return;
                }


                // Call the new method to check server settings
                var fpPreferencesEnabled = await CheckFPServerSettings();

                // Determine the availability of fingerprint authentication
                var fpAvailability = await CrossFingerprint.Current.GetAvailabilityAsync();
                bool notAvailable = false;
                bool fpVisible = false;

                // Check various fingerprint availability statuses
                switch (fpAvailability)
                {
                    case FingerprintAvailability.NoImplementation:
                    case FingerprintAvailability.NoFingerprint:
                    case FingerprintAvailability.NoPermission:
                    case FingerprintAvailability.Denied:
                        IsToggled = false;
                        IsFpAvailable = false;
                        break;
                    default:
                        notAvailable = true;
                        break;
                }

                // Get stored preference value
                bool fingerPrintPreference = Preferences.Get(AppStrings.IsFPAllowed, true);

                // Update visibility and toggle state based on server settings, fingerprint availability, and preferences
                if (fpPreferencesEnabled && notAvailable)
                {
                    IsFpVisible = true;
                }

                if (fpPreferencesEnabled && fingerPrintPreference != fpVisible)
                {
                    IsFpAvailable = fingerPrintPreference;
                }
                else if (fpPreferencesEnabled && fingerPrintPreference == fpVisible)
                {
                    IsFpAvailable = fpVisible;
                }
            });
#endif
            ChangePasswordCommand = ReactiveCommand.Create(() => { ExecuteChangePasswordCommand(); });
            ChangeNotiPrefCommand = ReactiveCommand.Create(() => { ExecuteChangeNotiPrefCommand(); });

            BackButtonCommand = ReactiveCommand.Create(() => { ExecuteBackButtonCommand(); });
            //subscribing for exceptions
            ChangePasswordCommand.ThrownExceptions.Subscribe(ex =>
            {
                SentrySdk.CaptureException(ex);
            });
            BackButtonCommand.ThrownExceptions.Subscribe(ex =>
            {
                SentrySdk.CaptureException(ex);
            });
           
        }

        IObservable<Unit> ExecuteBackButtonCommand()
        {

#if MOBILE
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await Microsoft.Maui.Controls.Application.Current!.MainPage!.Navigation.PopAsync();

            });
#endif

            return Observable.Return(Unit.Default);
        }

        IObservable<Unit> ExecuteChangePasswordCommand()
        {

#if MOBILE
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                Preferences.Set(AppStrings.UserName, "");
                await Microsoft.Maui.Controls.Application.Current!.MainPage!.Navigation.PushAsync(new SecuritySettingsPage());                
            });
#endif

            return Observable.Return(Unit.Default);
        }

        IObservable<Unit> ExecuteChangeNotiPrefCommand()
        {

#if MOBILE
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                Preferences.Set(AppStrings.UserName, "");
                await Microsoft.Maui.Controls.Application.Current!.MainPage!.Navigation.PushAsync(new NotificationPreferrencePage());
            });
#endif

            return Observable.Return(Unit.Default);
        }

        async Task<bool> CheckFPServerSettings()
        {
            Task<ServiceResponse> data = App.activationService!.GetAppSettings();
            ServiceResponse serviceData = await data;

            bool ifFpFeatureAllowed = false;

            if (serviceData.StatusCode.Equals(System.Net.HttpStatusCode.OK))
            {
                LanguageResponse languageResponse = new LanguageResponse();
                languageResponse = JsonConvert.DeserializeObject<LanguageResponse>(serviceData.Content);

                if (languageResponse != null && languageResponse.enableFingerprintLogin)
                {
                    ifFpFeatureAllowed = true;
                }
            }
            else
            {
                ifFpFeatureAllowed= false;
            }
            return ifFpFeatureAllowed;
        }
    }
}
