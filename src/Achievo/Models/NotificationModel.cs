/*
 * Notification shapes: NotificationItem for list entries, with a NotificationList wrapper carrying
 * a total, and NotificationDetails for a single notification. Both item types compute a border
 * color from isRead, one color for unread and another for read. NotificationItem also formats its
 * creation time for display.
 */
using System;
using System.Collections.Generic;
namespace ALNERIO.Achievo.Models
{
    public class NotificationModel
    {
        public NotificationModel()
        {
        }
        public class NotificationItem
        {
            
            public string userId { get; set; } = "";

            public string title { get; set; } = "";

            /// <summary>
            /// Nullable id and isRead let the payload send null; the defaults are 0 and false.
            /// </summary>
            public int? id { get; set; } = 0;

            public DateTime createdDate { get; set; }

            public bool? isRead { get; set; } = false;

            public string message { get; set; } = "";

            public Microsoft.Maui.Graphics.Color borderColor
            {
                get
                {
                    // GetValueOrDefault turns a null isRead into false, so an unknown read state
                    // is drawn as unread.
                    if (!this.isRead.GetValueOrDefault())
                    {
                        return Microsoft.Maui.Graphics.Color.FromArgb("#5cbf7f");
                    }
                    else
                    {
                        return Microsoft.Maui.Graphics.Color.FromArgb("#bcbcbc");
                    }

                }
            }

            /// <summary>
            /// Day comes before month, and the / and : in the pattern are replaced by the current
            /// culture's date and time separators.
            /// </summary>
            public string displayDateTime
            {
                get
                {
                    // Uses a 24-hour clock, so 14:05 shows as 14:05.
                    return this.createdDate.ToString("dd/MM/yyyy HH:mm:ss");
                }
            }

        }

        public class NotificationList
        {
            public int totalNumberOfItems { get; set; }

            public List<NotificationItem> items { get; set; }
        }

        public class NotificationDetails
        {
            public string userId { get; set; } = "";

            public string title { get; set; } = "";

            public int id { get; set; }

            public bool isRead { get; set; }

            public string message { get; set; } = "";

            public DateTime createdDate { get; set; }

            /// <summary>
            /// Only NotificationDetails carries isOffline. isRead here is non-nullable, so its
            /// color needs no null handling.
            /// </summary>
            public bool isOffline { get; set; }


            public Microsoft.Maui.Graphics.Color borderColor
            {
                get
                {
                    if (!this.isRead)
                    {
                        return Microsoft.Maui.Graphics.Color.FromArgb("#5cbf7f");
                    }
                    else
                    {
                        return Microsoft.Maui.Graphics.Color.FromArgb("#bcbcbc");
                    }

                }
            }
        }
    }
}
