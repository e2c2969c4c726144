/*
 * Declares notification calls for listing, detail, read status, deletion, and reading or updating
 * preferences.
 */
using ALNERIO.Achievo.Models;
using System.Threading.Tasks;

namespace ALNERIO.Achievo.Service.IServices
{
    public interface INotificationService
    {
        /// <summary>
        /// The record count is passed as a string.
        /// </summary>
        Task<ServiceResponse> GetAllNotifications(string numberOfRecords);
        Task<ServiceResponse> GetNotificationDetail(string notificationId);
        Task<ServiceResponse> NotificationStauts(string notificationId);
        Task<ServiceResponse> NotificationDelete(string notificationId);
        /// <summary>
        /// Preferences are read by key, with one flag each for email, SMS and mobile push.
        /// </summary>
        Task<ServiceResponse> GetNotificationPreferencesAsync(string key, bool email, bool sms, bool mobilePush);
        Task<ServiceResponse> UpdateNotificationPreferenceAsync(string type,string categoryType,bool optInStatus);
    }
}
