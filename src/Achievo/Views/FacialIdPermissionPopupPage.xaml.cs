/*
 * Shows a popup offering facial recognition for sign-in and records whether the user accepts or
 * declines it. The constructor parses a language list from a JSON string and fills the popup's
 * labels for the current user's culture. Each tap handler saves preference flags, registers the
 * device with the login service (passing "true" or "false"), then closes every open popup. Both
 * handlers and the label setup read Global.userdata, so it must be filled before the popup is
 * built.
 */
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.ViewModels;
using Newtonsoft.Json;
using Plugin.Fingerprint;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.Storage;
using Mopups.Services;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;


namespace ALNERIO.Achievo.Views;

public partial class FacialIdPermissionPopupPage
{
    public FacialIdPermissionPopupPage()
    {
        InitializeComponent();

        // Runs after InitializeComponent because it writes to the named labels.
        getJsonData();
    }

    private async void getJsonData()
    {
        try
        {
            // Replaces the shared MultiLanguage list each time the popup is built; malformed JSON
            // throws and is caught below, leaving the labels with their XAML text.
            AppConstants.ApiUrl.MultiLanguage = JsonConvert.DeserializeObject<List<Models.Language>>(AppConstants.ApiUrl.ApiLanguageJson);
            var languageList = AppConstants.ApiUrl.MultiLanguage;
            if (!string.IsNullOrEmpty(Models.Global.userdata.culture))
            {
                // Both sides are lowercased, so a stored culture "EN-us" matches a list entry
                // "en-US"; if nothing matches, SelectedCultureTrans becomes null and the labels
                // are not changed.
                AppConstants.ApiUrl.SelectedCultureTrans = languageList.ToList().Where(x => x.CultureName.ToLower() == Models.Global.userdata.culture.ToLower()).FirstOrDefault();

                if (AppConstants.ApiUrl.SelectedCultureTrans != null)
                {
                    // Only PasswordText takes text from the translation; the other three labels
                    // get fixed English text whenever a match is found.
                    Title.Text = "Allow Facial Recognition";
                    detailText.Text = "Use Face ID to access your account";
                    FaceIDText.Text = "Use Face ID";
                    PasswordText.Text = AppConstants.ApiUrl.SelectedCultureTrans.BiometricTrans3;
                }
            }
            else
            {
                // Reached when the user's culture is null or empty; the labels keep their declared
                // text.
                Console.WriteLine("failed language");
            }
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
        }
    }

    private async void btnRemind_Clicked(object sender, TappedEventArgs e)
    {
        try
        {
            // The queued work is not awaited, so PopAllAsync below can begin before the
            // preferences and registration finish; failures inside it are only logged.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
              try
              {
                // Declining clears the allowed flag, sets the disabled flag, and stores the
                // username under UserIDForFacial.
                Preferences.Set(AppStrings.IsFacialIdAllowed, false);
                Preferences.Set(AppStrings.UserIDForFacial, Global.userdata.username);
                Preferences.Set(AppStrings.IsFacialIdDisabled, true);

                string playerDeviceName = DeviceInfo.Name;
                string playerPlatform = DeviceInfo.Platform.ToString();
                string playerDeviceModel = DeviceInfo.Manufacturer;
                string playerDeviceVersion = DeviceInfo.VersionString;
                // The user id fills both id arguments, and "false" marks the declined choice.
                await App.loginService.CreatePlayerID(Global.userdata.id, Global.userdata.id, playerDeviceName, playerDeviceModel, playerDeviceVersion, playerPlatform,"false");
              }
              catch (Exception ex)
              {
                Console.WriteLine(ex);
              }
            });
            await MopupService.Instance.PopAllAsync();
        }
        catch (Exception err)
        {
            Console.WriteLine(err);
        }
    }

    private async void FacialID_Clicked(object sender, TappedEventArgs e)
    {
        try
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
              try
              {
                string playerDeviceName = DeviceInfo.Name;
                string playerPlatform = DeviceInfo.Platform.ToString();
                string playerDeviceModel = DeviceInfo.Manufacturer;
                string playerDeviceVersion = DeviceInfo.VersionString;
                // Registration runs before any preference is written, so if it throws, none of the
                // settings below are saved.
                await App.loginService.CreatePlayerID(Global.userdata.id, Global.userdata.id, playerDeviceName, playerDeviceModel, playerDeviceVersion, playerPlatform,"true");
                Preferences.Set(AppStrings.IsFacialIdAllowed, true);
                Preferences.Set(AppConstants.Settings.Username, Global.userdata.username);
                Preferences.Set(AppStrings.UserNameForFacialId, Global.userdata.username);
                Preferences.Set(AppStrings.UserNameForFacialMobile, Global.userdata.mobileNumber);
                Preferences.Set(AppStrings.UserNameForFacialMail, Global.userdata.email);
                Preferences.Set(AppStrings.UserIDForFacial, Global.userdata.id);
              }
              catch (Exception ex)
              {
                Console.WriteLine(ex);
              }
            });
            // Closes all popups on the stack, not just this one.
            await MopupService.Instance.PopAllAsync();
        }
        catch (Exception err)
        {
            Console.WriteLine(err);
        }
    }
}
