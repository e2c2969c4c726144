/*
 * Shows the user's notifications from the view model, translates the header and empty-state label
 * from a language JSON, and opens detail or deletion popups when items are tapped. The constructor
 * calls getLanguage after InitializeComponent so the named labels already exist. The bindings are
 * created on activation and released on deactivation. Tapping a notification loads its detail,
 * sends a status request through notificationService and then pushes a NotificationDetail popup.
 * Both popup types reload the list through one shared Disappearing handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.Controls;
using System.Net.Http;
using ReactiveUI;
using ALNERIO.Achievo.ViewModels;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using ReactiveUI.Maui;
using System.Diagnostics.Metrics;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.DependencyServices;
using System.Net.Http.Headers;
using System.Net;
using static ALNERIO.Achievo.Models.NotificationModel;
using ALNERIO.Achievo.Constants;
using Mopups.Services;
using Newtonsoft.Json;

namespace ALNERIO.Achievo.Views;

public partial class NotificationListPage : ReactiveContentPage<NotificationListPageViewModel>
{
    /// <summary>
    /// Set on each tap from whether the status request returned 200 OK; it only decides whether the
    /// list is reloaded a second time before the popup opens.
    /// </summary>
    public bool notificationStatusBool;
    public NotificationItem notification { get; set; }
    public NotificationListPage()
    {
        InitializeComponent();
        getLanguage();
        ViewModel = new NotificationListPageViewModel();
        this.WhenActivated(disposable =>
        {
            this.OneWayBind(ViewModel, x => x.notificationList, y => y.lstNotifications.ItemsSource).DisposeWith(disposable);
            this.OneWayBind(ViewModel, x => x.NoRecordLabel, y => y.NoRecordLabelForNotification.IsVisible).DisposeWith(disposable);

        });

    }

    void getLanguage()
    {
        try
        {
            // Parses the stored language JSON on every page construction; a parse error, or a null
            // result that makes ToList throw, is caught below and leaves the XAML default texts.
            AppConstants.ApiUrl.MultiLanguage = JsonConvert.DeserializeObject<List<Language>>(AppConstants.ApiUrl.ApiLanguageJson);
            List<Language> languages = AppConstants.ApiUrl.MultiLanguage;
            if (!string.IsNullOrEmpty(Global.userdata.culture))
            {
                // Cultures are compared case-insensitively through ToLower, so "EN-us" matches
                // "en-US"; FirstOrDefault gives null when nothing matches, and the labels then
                // keep their defaults.
                AppConstants.ApiUrl.SelectedCultureTrans = languages.ToList().Where(x => x.CultureName.ToLower() == Global.userdata.culture.ToLower()).FirstOrDefault();
                if (AppConstants.ApiUrl.SelectedCultureTrans != null)
                {
                    NoRecordLabelForNotification.Text = AppConstants.ApiUrl.SelectedCultureTrans.NoRecordTrans;
                    HeaderText.Text = AppConstants.ApiUrl.SelectedCultureTrans.NotificationHeaderTrans;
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
    private async void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
    {
        try
        {
            // The label's ClassId carries the notification id used for both the detail and the
            // status call; a non-Label sender becomes null and the resulting exception is caught
            // and logged.
            var notificationLabel = sender as Label;

            var notificationDetailData = await ViewModel.ViewDetail(notificationLabel.ClassId);
            // Offline without cached detail only shows a toast: no status request is sent and no
            // popup opens.
            if (notificationDetailData.isOffline)
            {
                DependencyService.Get<IToast>().ShowToastMsg("No cached data to show in offline mode!");
            }
            else
            {
                var status = await App.notificationService.NotificationStauts(notificationLabel.ClassId);
                if (status.StatusCode == HttpStatusCode.OK)
                {
                    // On 200 OK the list is reloaded here and again just before the popup is
                    // pushed.
                    ViewModel.GetNotificationAll();
                    notificationStatusBool = true;
                }
                else
                {
                    notificationStatusBool = false;
                }

                if (notificationStatusBool)
                {
                    ViewModel.GetNotificationAll();
                    var detailPopup = new NotificationDetail(notificationDetailData);
                    // Subscribed before pushing so that closing the popup refreshes the list.
                    detailPopup.Disappearing += DeleteNotificationPopup_Disappearing;
                    await MopupService.Instance.PushAsync(detailPopup);
                }
                else
                {
                    var detailPopup = new NotificationDetail(notificationDetailData);
                    detailPopup.Disappearing += DeleteNotificationPopup_Disappearing;
                    await MopupService.Instance.PushAsync(detailPopup);
                }
            }

        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    private async void backBtn_Clicked(object sender, EventArgs e)
    {
        await Navigation.PopAsync();
    }

    private async void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
    {
        try
        {
            var notificationImage = sender as Microsoft.Maui.Controls.Image;
            // The image's ClassId supplies the id of the notification to delete; the second
            // argument is passed as an empty string.
            DeletionPopupPage deletePopup = new DeletionPopupPage(notificationImage.ClassId, "");
            deletePopup.Disappearing += DeleteNotificationPopup_Disappearing;
            await MopupService.Instance.PushAsync(deletePopup);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    /// <summary>
    /// Shared by the detail and deletion popups, so the list shows deletions and status changes
    /// after either one closes.
    /// </summary>
    private void DeleteNotificationPopup_Disappearing(object sender, EventArgs e)
    {

        // Ensures we're on the main thread when executing this code
        MainThread.BeginInvokeOnMainThread(() =>
        {
            ViewModel.GetNotificationAll();
        });
    }

}
