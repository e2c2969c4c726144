/*
 * Backs a notification-preferences page. Three switch properties and two text properties raise
 * change notifications through ReactiveUI, and async methods call the shared
 * App.notificationService to check, read or write the stored choices. The check method and the
 * three update methods catch exceptions and log them, while the read method lets them propagate.
 * The back command pops the current page on the main thread and sends any exception the command
 * throws to Sentry.
 */
using System;
using System.Net;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using ALNERIO.Achievo.DependencyServices;
using ALNERIO.Achievo.Models;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Newtonsoft.Json;
using ReactiveUI;

namespace ALNERIO.Achievo.ViewModels;

public class NotificationPreferrenceViewModel : ReactiveObject
{
    private bool emailSwitch;

    private string activityTxt;

    private string activityTxt1;

    public bool EmailSwitch
    {
        get => emailSwitch;
        // RaiseAndSetIfChanged notifies bindings only when the new value differs, so setting a
        // switch to its current value raises no event.
        set => this.RaiseAndSetIfChanged(ref emailSwitch, value);
    }

    private bool smsSwitch;
    public bool SmsSwitch
    {
        get => smsSwitch;
        set => this.RaiseAndSetIfChanged(ref smsSwitch, value);
    }
    private bool mobilePushSwitch;

    public bool MobilePushSwitch
    {
        get => mobilePushSwitch;
        set => this.RaiseAndSetIfChanged(ref mobilePushSwitch, value);
    }

    public string ActivityTxt
    {
        get => activityTxt;
        set => this.RaiseAndSetIfChanged(ref activityTxt, value);
    }

    public string ActivityTxt1
    {
        get => activityTxt1;
        set => this.RaiseAndSetIfChanged(ref activityTxt1, value);
    }

    public ReactiveCommand<Unit, Unit> ChangeNotiPrefCommand { get; }
    public ReactiveCommand<Unit, Unit> BackButtonCommand { get; }

    public NotificationPreferrenceViewModel()
    {
        BackButtonCommand = ReactiveCommand.Create(() => { ExecuteBackButtonCommand(); });
        // This subscription routes the command's exceptions to Sentry. Without a subscriber,
        // ReactiveUI would pass them to its default handler, which rethrows them.
        BackButtonCommand.ThrownExceptions.Subscribe(ex =>
        {
            Sentry.SentrySdk.CaptureException(ex);
        });
    }
    /// <summary>
    /// Returns true only for a 200 OK response. Any other status, for example 404, shows a toast
    /// and returns false. An exception returns false after printing its message, with no toast.
    /// </summary>
    public async Task<bool> ExecuteGetNotificationPreferencesAsync(string key,bool email, bool sms, bool mobilePush)
    {
        try
        {
            var response = await App.notificationService.GetNotificationPreferencesAsync(key,email, sms, mobilePush);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                return true;
            }
            else
            {
                DependencyService.Get<IToast>().ShowToastMsg("Failed to fetch notification preferences");
                return false;
            }
        }
        catch (System.Exception ex)
        {
            Console.WriteLine(ex.Message);

            return false;
        }
    }


    /// <summary>
    /// Reads the saved choices through the notification service; null when the read fails.
    /// </summary>
    public async Task<NotificationPreferrence> GetNotificationPreferencesAsync()
    {
        // The key is passed as an empty string and the flags are taken from the current switches.
        // There is no try block, so a failing call surfaces to the caller instead of yielding
        // null.
        var response = await App.notificationService.GetNotificationPreferencesAsync("", EmailSwitch, SmsSwitch, MobilePushSwitch);
        return response.StatusCode == HttpStatusCode.OK ? JsonConvert.DeserializeObject<NotificationPreferrence>(response.Content) : null;
    }
    public async Task UpdateEmailPreferenceAsync(bool emailOptIn)
    {
        try
        {

            // Both string arguments are empty, so the three update methods differ only in the flag
            // they pass and the text they log.
            await App.notificationService.UpdateNotificationPreferenceAsync("", "", emailOptIn);
            Console.WriteLine($"Email preference updated: {emailOptIn}");
        }
        catch (System.Exception ex)
        {
            Console.WriteLine("Error updating email preference: " + ex.Message);
        }
    }

    // Method to update SMS preference
    public async Task UpdateSmsPreferenceAsync(bool smsOptIn)
    {

        try
        {

            await App.notificationService.UpdateNotificationPreferenceAsync("", "", smsOptIn);
            Console.WriteLine($"SMS preference updated: {smsOptIn}");
        }
        catch (System.Exception ex)
        {
            Console.WriteLine("Error updating SMS preference: " + ex.Message);
        }
    }

    // Method to update Mobile Push preference
    public async Task UpdateMobilePushPreferenceAsync(bool mobilePushOptIn)
    {
        try
        {
            await App.notificationService.UpdateNotificationPreferenceAsync("", "", mobilePushOptIn);
            Console.WriteLine($"Mobile push preference updated: {mobilePushOptIn}");
        }
        catch (System.Exception ex)
        {
            Console.WriteLine("Error updating mobile push preference: " + ex.Message);
        }
    }


    /// <summary>
    /// Returns a completed observable at once, so the command finishes before the page is popped.
    /// </summary>
    private IObservable<Unit> ExecuteBackButtonCommand()
    {
        // Use invokeOnMainThread to execute Navigate.PopAsync() on the main thread

        MainThread.BeginInvokeOnMainThread(async () =>
        {
            // The pop runs later inside an async lambda, so an exception here does not reach the
            // command's ThrownExceptions or Sentry.
            await Application.Current.MainPage.Navigation.PopAsync();
        });

        // Since this is now handled by the main thread, return Unit.Default immediately

        return Observable.Return(Unit.Default);
    }
}
