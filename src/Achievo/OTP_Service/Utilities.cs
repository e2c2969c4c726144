/*
 * Wraps MessagingCenter in a publish/subscribe pair keyed by Events values. Subscribe registers a
 * callback under the enum value's name, and Notify sends an argument under that same name. A
 * callback runs only when Notify is given the same Events value and exactly the same TArgs type,
 * because MessagingCenter matches on message text, sender type and argument type.
 */
using System;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.AndroidSpecific;
using Microsoft.Maui.Controls.PlatformConfiguration.WindowsSpecific;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Primitives;

namespace ALNERIO.Achievo.OTP_Service
{
    public static class Utilities
    {
        public static void Subscribe<TArgs>(this object subscriber, Events eventSubscribed, Action<TArgs> callBack)
        {
            // The sender passed to the lambda is dropped, so only the payload reaches callBack.
            MessagingCenter.Subscribe<object, TArgs>(subscriber, eventSubscribed.ToString(), ((e, a) =>
            {
                callBack(a);
            }));
        }
        /// <summary>
        /// One shared sender for every Notify; Subscribe sets no source filter, so it accepts any
        /// object sender.
        /// </summary>
        static readonly object cc = new();
        public static void Notify<TArgs>(Events eventNotified, TArgs argument) 
        {
            MessagingCenter.Send<object, TArgs>(cc, eventNotified.ToString(), argument);
        }
    }

}
