/*
 * Shows a user's notification choices for email, SMS and mobile push as two sets of switches and
 * two text labels, all fed one way from a single view model. The constructor starts loading the
 * saved choices without waiting for them. Only once those choices arrive is the view model handed
 * to the bindings, which then set the switches. Toggling a switch in the second set records the
 * channel name in a shared setting and asks the view model to store the new value; failures are
 * written to the console and otherwise ignored.
 */
using ALNERIO.Achievo.ViewModels;
using Microsoft.Maui.Controls.Xaml;
using ReactiveUI;
using ReactiveUI.Maui;
using System;
using System.Reactive.Disposables;

namespace ALNERIO.Achievo.Views;

public partial class NotificationPreferrencePage : ReactiveContentPage<NotificationPreferrenceViewModel>
{
    /// <summary>
    /// Kept apart from ViewModel so the toggle handlers have a target even before the load assigns
    /// ViewModel, or when it never does.
    /// </summary>
    private NotificationPreferrenceViewModel _viewModel;

    public NotificationPreferrencePage()
	{
        InitializeComponent();

        _viewModel = new NotificationPreferrenceViewModel();
        // Only the switches whose names end in 1 get handlers; the other three are only ever set
        // by bindings.
        emailSwitch1.Toggled += EmailSwitch1_Toggled;
        smsSwitch1.Toggled += SmsSwitch1_Toggled;
        mobilePushSwitch1.Toggled += MobilePushSwitch1_Toggled;
        // Not awaited, so construction and activation carry on while the preferences load.
        ShowPreferencesAsync();
        this.WhenActivated(
        disposable =>
        {
            this.OneWayBind(
                ViewModel,
                x => x.EmailSwitch,
                x => x.emailSwitch.IsToggled).DisposeWith(disposable);
            this.OneWayBind(
            ViewModel,
            x => x.SmsSwitch,
            x => x.smsSwitch.IsToggled).DisposeWith(disposable);
            this.OneWayBind(
                         ViewModel,
                         x => x.MobilePushSwitch,
                         x => x.mobilePushSwitch.IsToggled).DisposeWith(disposable);
            // These bindings write to the same switches the handlers listen to. When a loaded
            // value differs from the XAML value, Toggled fires and the matching update call runs.
            this.OneWayBind(
            ViewModel,
            x => x.EmailSwitch,
            x => x.emailSwitch1.IsToggled).DisposeWith(disposable);
            this.OneWayBind(
            ViewModel,
            x => x.SmsSwitch,
            x => x.smsSwitch1.IsToggled).DisposeWith(disposable);
            this.OneWayBind(
                         ViewModel,
                         x => x.MobilePushSwitch,
                         x => x.mobilePushSwitch1.IsToggled).DisposeWith(disposable);


            this.OneWayBind(ViewModel, x => x.ActivityTxt, x => x.activityTxt.Text).DisposeWith(disposable);
            this.OneWayBind(ViewModel, x => x.ActivityTxt1, x => x.activityTxt1.Text).DisposeWith(disposable);
        });
    }

    /// <summary>
    /// Hands the view model to the bindings once it holds the saved choices, so the switches start
    /// from them. While it has none, the switches keep their XAML values.
    /// </summary>
    private async void ShowPreferencesAsync()
    {
        try
        {
            var preferences = await _viewModel.GetNotificationPreferencesAsync();
            if (preferences != null)
            {
                _viewModel.EmailSwitch = preferences.emailOptIn;
                _viewModel.SmsSwitch = preferences.smsOptIn;
                _viewModel.MobilePushSwitch = preferences.mobilePushOptIn;
                // Assigned only after all three properties are set, so the bindings first see the
                // loaded values rather than defaults.
                ViewModel = _viewModel;
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Error in ShowPreferencesAsync: {ex.Message}");
        }
    }

    private async void EmailSwitch1_Toggled(object sender, ToggledEventArgs e)
    {

        try
        {
            bool isEnabled = e.Value;
            // Written before the awaited update, so the setting names this channel while the
            // update runs; a later toggle on another switch overwrites it.
            Constants.AppConstants.Settings.NotificationPreferrenceType = "email";
            await _viewModel.UpdateEmailPreferenceAsync(isEnabled);
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Error in EmailSwitch_Toggled: {ex.Message}");
        }
    }

    private async void SmsSwitch1_Toggled(object sender, ToggledEventArgs e)
    {
        try
        {
            bool isEnabled = e.Value;
            Constants.AppConstants.Settings.NotificationPreferrenceType = "sms";
            await _viewModel.UpdateSmsPreferenceAsync(isEnabled);
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Error in SmsSwitch_Toggled: {ex.Message}");
        }
    }

    private async void MobilePushSwitch1_Toggled(object sender, ToggledEventArgs e)
    {
        try
        {
            bool isEnabled = e.Value;
            Constants.AppConstants.Settings.NotificationPreferrenceType = "mobilePush";
            await _viewModel.UpdateMobilePushPreferenceAsync(isEnabled);
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Error in MobilePushSwitch_Toggled: {ex.Message}");
        }
    }

    private async void backBtn_Clicked_1(object sender, EventArgs e)
    {
        // Pops the top page from the main page's navigation stack.
        await Application.Current.MainPage.Navigation.PopAsync();
    }
}
