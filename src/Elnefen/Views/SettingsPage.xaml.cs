/*
 * Shows a settings page with translated labels and binds its buttons and fingerprint-login switch
 * to a SettingsPageViewModel. Flipping the switch stores the choice and the current user's details
 * in device preferences. When the switch is turned on, the device is also registered with the
 * login service in the background. Bindings are created on activation and removed through the
 * activation's disposable.
 */
using System.Reactive.Disposables;
using ALNERIO.Achievo.ViewModels;
using ReactiveUI;
using ReactiveUI.Maui;

namespace ALNERIO.Achievo.Views;

public partial class SettingsPage : ReactiveContentPage<SettingsPageViewModel>
{
    public SettingsPage()
    {
        InitializeComponent();
        // Label texts are read once here, from the currently selected culture's translations.
        lblSettings.Text = Constants.AppConstants.ApiUrl.SelectedCultureTrans.SettingsMenuTrans;
        lblChangePwd.Text = Constants.AppConstants.ApiUrl.SelectedCultureTrans.TextChangePassword;
        lblFpAvailability.Text = Constants.AppConstants.ApiUrl.SelectedCultureTrans.TextFingerprintLogin;
        // The view model is assigned before WhenActivated, so it exists when the bindings below
        // are made.
        ViewModel = new SettingsPageViewModel();

        // Everything added to disposable is torn down when the page deactivates and set up again
        // on the next activation.
        this.WhenActivated(disposable =>
        {
            try
            {
                this.OneWayBind(ViewModel, x => x.ChangePasswordCommand, x => x.ChangePassword.Command).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.ChangeNotiPrefCommand, x => x.ChangeNotiPref.Command).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.BackButtonCommand, x => x.backBtn.Command).DisposeWith(disposable);
                // Two-way binding: the switch follows IsFpAvailable, and a user toggle writes back
                // to it.
                this.Bind(ViewModel, x => x.IsFpAvailable, x => x.localFpSetting.IsToggled).DisposeWith(disposable);
                // IsFpVisible controls the label, the switch and the box view together, so all
                // three show or hide as one.
                this.Bind(ViewModel, x => x.IsFpVisible, x => x.lblFpAvailability.IsVisible).DisposeWith(disposable);
                this.Bind(ViewModel, x => x.IsFpVisible, x => x.localFpSetting.IsVisible).DisposeWith(disposable);
                this.Bind(ViewModel, x => x.IsFpVisible, x => x.fpboxview.IsVisible).DisposeWith(disposable);
            }
            catch (Exception)
            {
            }
        });
    }

    private void localFpSetting_Toggled(object sender, ToggledEventArgs e)
    {
        try
        {
            // The allowed flag is written first, whichever way the switch moves.
            Preferences.Set(Constants.AppStrings.IsFPAllowed, localFpSetting.IsToggled);
            if (!localFpSetting.IsToggled)
            {
                // On disabling, the current username is kept under a separate key, together with a
                // disabled flag.
                Preferences.Set("usernameforFpDisabled", Models.Global.userdata.username);
                Preferences.Set("isFpDisabled", true);
            }
            else
            {
                // On enabling, the user's name, mobile number, email and id are stored under
                // fingerprint-specific keys.
                Preferences.Set("usernameforFp", Models.Global.userdata.username);
                Preferences.Set("usernameforFpMobile", Models.Global.userdata.mobileNumber);
                Preferences.Set("usernameforFpEmail", Models.Global.userdata.email);
                Preferences.Set("userIDForFp", Models.Global.userdata.id);

                // The player ID is the user id, so both of the first two CreatePlayerID arguments
                // carry the same value.
                var playerID = Models.Global.userdata.id;
                string DeviceName = DeviceInfo.Name;
                string DevicePlatform = DeviceInfo.Platform.ToString();
                string DeviceMake = DeviceInfo.Manufacturer;
                string osVersion = DeviceInfo.VersionString;

                {

                    try
                    {
                        // The registration runs on the thread pool and is not awaited, so the
                        // handler returns at once. The device details are captured beforehand.
                        Task.Run(async () =>
                        {
                            await App.loginService.CreatePlayerID(Models.Global.userdata.id, playerID, DeviceName, DeviceMake, osVersion, DevicePlatform, "true");
                        });

                    }
                    catch (Exception ex)
                    {

                        Console.WriteLine(ex);
                    }

                }
            }


        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }
}
