/*
 * Per-key notification opt-ins for email, SMS and mobile push, plus an isOffline flag, and a
 * one-field unread count.
 */
namespace ALNERIO.Achievo.Models
{
    public class NotificationPreferrence
    {
        public NotificationPreferrence()
        {
        }

        public string key { get; set; }
        public bool type { get; set; }
        public bool categoryType { get; set; }
        public bool emailOptIn { get; set; }
        public bool smsOptIn { get; set; }
        public bool mobilePushOptIn { get; set; }

        public bool isOffline { get; set; }
    }

    public class NotificationUnreadCount
    {
        /// <summary>
        /// Bare count; 0 when the key is absent.
        /// </summary>
        public int count { get; set; }
    }
}
