/*
 * Loads the notification list for a page, reports whether it is empty, and fetches one
 * notification's details on request. The constructor hides the no-records label and starts
 * GetNotificationAll, which runs on the main thread, calls GetAllNotifications, and either shows
 * an offline toast and navigates back or fills notificationList with the parsed items. ViewDetail
 * is awaited by its caller and returns parsed details or an empty object flagged offline.
 */
using System;
using System.Collections.ObjectModel;
using System.Reactive;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using ALNERIO.Achievo.DependencyServices;
using ALNERIO.Achievo.Models;
using NotificationModel = ALNERIO.Achievo.Models.NotificationModel;
using ALNERIO.Achievo.Service.Services.Networking;
using MvvmHelpers.Commands;
using Newtonsoft.Json;
using ReactiveUI;
using System.Reactive.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.ApplicationModel;

namespace ALNERIO.Achievo.ViewModels
{
    public class NotificationListPageViewModel : ReactiveObject

    {
        #region Variables

        /// <summary>
        /// Replaced by a new collection on each successful load rather than cleared, so views
        /// rebind through the property change.
        /// </summary>
        private ObservableCollection<NotificationModel.NotificationItem> _notificationList;
        private int _notificationRecords;
        bool noRecordLabel;
        private bool _isNotificationDetailViewable;

        #endregion

        #region Public variables

        public bool NoRecordLabel
        {
            get
            {
                return noRecordLabel;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref noRecordLabel, value);
            }
        }

        public int notificationRecords
        {
            get
            {
                return _notificationRecords;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _notificationRecords, value);
            }
        }

        public ObservableCollection<NotificationModel.NotificationItem> notificationList
        {
            get
            {
                return _notificationList;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _notificationList, value);
            }
        }

        public bool isNotificationDetailViewable
        {
            get
            {
                return _isNotificationDetailViewable;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _isNotificationDetailViewable, value);
            }
        }

        #endregion

        #region Constructor

        public NotificationListPageViewModel()
        {
            NoRecordLabel = false;
            GetNotificationAll();
        }

        #endregion

        #region Private Methods

        public async void GetNotificationAll()
        {
            try
            {
                // The whole load, including the request, is posted to the main thread, so the
                // method returns before it starts and the outer catch only sees errors from
                // posting.
                MainThread.BeginInvokeOnMainThread(async () =>
               {
                   notificationRecords = 10;


                   ServiceResponse serviceResponsea = await App.notificationService.GetAllNotifications("100");
                   try
                   {
                       // Offline content with no cached copy leads to a toast and navigation back
                       // instead of parsing.
                       if (NetworkConnector.CheckForOfflineData(serviceResponsea.Content))
                       {
                           DependencyService.Get<IToast>().ShowToastMsg("The requested page has no offline cached to show in offline mode!");
                           NetworkConnector.NavigateToPreviousPage();
                       }
                       else
                       {
                           NotificationModel.NotificationList createCartResponse = JsonConvert.DeserializeObject<NotificationModel.NotificationList>(serviceResponsea.Content);

                           notificationList = new ObservableCollection<NotificationModel.NotificationItem>();
                           // Items are copied one by one into the new collection; an empty items
                           // array leaves it empty.
                           foreach (var item in createCartResponse.items.ToArray())
                           {
                               notificationList.Add(item);
                           }
                       }
                       // NoRecordLabel becomes true only when the collection ends up with no
                       // items; errors in this block are written to the console and leave the
                       // label as it was.
                       NoRecordLabel = notificationList.Count > 0 ? false : true;
                   }
                   catch (Exception ex)
                   {
                       Console.WriteLine(ex);
                   }
               });
            }
            catch (Exception ex)
            {

                Console.WriteLine(ex);
            }
        }

        public async Task<NotificationModel.NotificationDetails> ViewDetail(string notificationID)
        {
            // There is no try here, so a failed request or parse surfaces to the awaiting caller.
            ServiceResponse serviceResponse = await App.notificationService.GetNotificationDetail(notificationID);
            NotificationModel.NotificationDetails notificationDetails;

            // This exact content marks a detail with no offline copy; callers get an empty details
            // object with isOffline true instead of a parse attempt.
            if (serviceResponse.Content == "OfflineData_KeyNotFoundError")
            {
                notificationDetails = new NotificationModel.NotificationDetails();
                notificationDetails.isOffline = true;
            }
            else
            {
                notificationDetails = JsonConvert.DeserializeObject<NotificationModel.NotificationDetails>(serviceResponse.Content);
            }

            return notificationDetails;
        }

        /// <summary>
        /// Has an empty body, so calling it changes nothing.
        /// </summary>
        public async void NotificationDeleteCommand()
        {
        }
        #endregion

    }
}
