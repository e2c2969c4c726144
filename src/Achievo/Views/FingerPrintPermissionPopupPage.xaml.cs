/*
 * Shows a popup asking the signed-in user whether to turn on fingerprint login. On construction it
 * parses the language JSON held in AppConstants.ApiUrl, picks the entry whose culture matches
 * Global.userdata.culture, and fills the title and password labels from it; each time it appears
 * it requests notification permission. The agree and remind handlers each register the device with
 * loginService, passing "true" or "false", store fingerprint preferences taken from
 * Global.userdata, and then close every open popup.
 */
using Mopups.Animations;
using Mopups.Services;
using Mopups.Pages;
using ALNERIO.Achievo.Constants;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using System.Collections.Generic;
using ALNERIO.Achievo.Models;
using System.Linq;

namespace ALNERIO.Achievo.Views;

public partial class FingerPrintPermissionPopupPage : PopupPage
{
    string _BiometricTrans;

    /// <summary>
    /// The setter raises PropertyChanged, so any binding to this name refreshes when it is
    /// assigned.
    /// </summary>
    public string BiometricTrans
    {
        get => _BiometricTrans;
        set
        {
            _BiometricTrans = value;
            OnPropertyChanged(nameof(BiometricTrans));
        }
    }


    string _BiometricTrans1;

    public string BiometricTrans1
    {
        get => _BiometricTrans1;
        set
        {
            _BiometricTrans1 = value;
            OnPropertyChanged(nameof(BiometricTrans1));
        }
    }


    string _BiometricTrans2;

    public string BiometricTrans2
    {
        get => _BiometricTrans2;
        set
        {
            _BiometricTrans2 = value;
            OnPropertyChanged(nameof(BiometricTrans2));
        }
    }


    public FingerPrintPermissionPopupPage()
    {
        InitializeComponent();

        // getJsonData contains no await, so although it is async void it runs to completion and
        // sets the labels before the constructor returns.
        getJsonData();
    }

    protected override async void OnAppearing()
    {
        try
        {
            base.OnAppearing();
            // The request runs on every appearance; a failure is only written to the console.
            var result = await Microsoft.Maui.ApplicationModel.Permissions.RequestAsync<Microsoft.Maui.ApplicationModel.Permissions.PostNotifications>();
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    async void getJsonData()
    {
        try
        {
            // Each popup re-parses the JSON and replaces the shared MultiLanguage list.
            AppConstants.ApiUrl.MultiLanguage = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Language>>(AppConstants.ApiUrl.ApiLanguageJson);
            var multiLanguageSite = AppConstants.ApiUrl.MultiLanguage;

            if (!string.IsNullOrEmpty(Global.userdata.culture))
            {
                // Lower-casing both sides makes the match case-insensitive, so "EN-us" matches
                // "en-US"; when nothing matches, FirstOrDefault gives null and the XAML defaults
                // stay.
                AppConstants.ApiUrl.SelectedCultureTrans = multiLanguageSite.ToList().Where(x => x.CultureName.ToLower() == Global.userdata.culture.ToLower()).FirstOrDefault();

                if (AppConstants.ApiUrl.SelectedCultureTrans is not null)
                {
                    Title.Text = AppConstants.ApiUrl.SelectedCultureTrans.BiometricTrans;
                    // The detail and button texts are fixed English and do not come from the
                    // translation entry.
                    detailText.Text = "Use Fingerprint to access your account";
                    FaceIDText.Text = "Use Fingerprint";
                    PasswordText.Text = AppConstants.ApiUrl.SelectedCultureTrans.BiometricTrans3;
                }
            }
            else
            {
                // A null or empty culture leaves every label unchanged.
                Console.WriteLine("failed language");
            }
        }
        catch (Exception exception)
        {
            Console.WriteLine(exception);

        }


    }

    private async void btnAgree_Clicked(System.Object sender, System.EventArgs e)
    {
        try
        {
            // BeginInvokeOnMainThread queues the lambda without waiting for it, so PopAllAsync
            // below can run before registration and the preference writes finish. Exceptions
            // thrown inside the lambda are not caught by this try.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                string deviceName = DeviceInfo.Name;
                string deviceType = DeviceInfo.Platform.ToString();
                string deviceManufacturer = DeviceInfo.Manufacturer;
                string deviceVersion = DeviceInfo.VersionString;
                await App.loginService.CreatePlayerID(Global.userdata.id, Global.userdata.id, deviceName, deviceManufacturer, deviceVersion, deviceType, "true");
                // These writes happen only after CreatePlayerID completes, so if that call throws,
                // no fingerprint preference is stored.
                Preferences.Set(AppStrings.IsFPAllowed, true);
                Preferences.Set(AppConstants.Settings.Username, Global.userdata.username);
                Preferences.Set(AppStrings.UserNameForFP, Global.userdata.username);
                Preferences.Set(AppStrings.UserNameForFPMobile, Global.userdata.mobileNumber);
                Preferences.Set(AppStrings.UserNameForFPMail, Global.userdata.email);
                Preferences.Set(AppStrings.UserIDForFP, Global.userdata.id);
            });
            await MopupService.Instance.PopAllAsync(animate: true);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }


    }

    private async void btnRemind_Clicked(System.Object sender, System.EventArgs e)
    {
        try
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                // Here the disabled flags are written before the server call, so they persist even
                // if registration fails.
                Preferences.Set(AppStrings.IsFPAllowed, false);
                Preferences.Set(AppStrings.UserNameForFPDisabled, Global.userdata.username);
                Preferences.Set(AppStrings.IsFPDisabled, true);
                string deviceName = DeviceInfo.Name;
                string deviceType = DeviceInfo.Platform.ToString();
                string deviceManufacturer = DeviceInfo.Manufacturer;
                string deviceVersion = DeviceInfo.VersionString;
                await App.loginService.CreatePlayerID(Global.userdata.id, Global.userdata.id, deviceName, deviceManufacturer, deviceVersion, deviceType, "false");
            });
            await MopupService.Instance.PopAllAsync(animate: true);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }


    }
}
