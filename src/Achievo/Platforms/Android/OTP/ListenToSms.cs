/*
 * Starts Play services' SMS Retriever for the app context so that a matching OTP message can be
 * received, and attaches success and failure listeners to the returned task. Both listeners are
 * empty, so the outcome of starting is neither reported nor acted on here; the message itself
 * arrives through the retriever's broadcast, not through these listeners.
 */
using Android.Gms.Auth.Api.Phone;
using Android.Gms.Tasks;
using Android.Runtime;
using ALNERIO.Achievo.OTP_Service;

namespace ALNERIO.Achievo.Platforms.Android.OTP
{
    /// <summary>
    /// Class that will define if to listen to SMS retriever to read OTP 
    /// </summary>
    public class ListenToSms : IListenToSmsRetriever
    {
        public void ListenToSmsRetriever()
        {
            // The call returns a task at once, and the listening then runs inside Play services
            // for a limited time.
            global::Android.Gms.Tasks.Task task = SmsRetriever.GetClient (Microsoft.Maui.ApplicationModel.Platform.AppContext).StartSmsRetriever();
            task.AddOnSuccessListener (new SuccessListener());
            task.AddOnFailureListener (new FailureListener());
        }

        /// <summary>
        /// The listeners derive from Java.Lang.Object so they can cross the Java bridge as
        /// implementations of the listener interfaces.
        /// </summary>
        private class SuccessListener: Java.Lang.Object, global::Android.Gms.Tasks.IOnSuccessListener
        {
            public void OnSuccess(Java.Lang.Object result) { }
        }

        private class FailureListener : Java.Lang.Object, global::Android.Gms.Tasks.IOnFailureListener
        {
            public void OnFailure(Java.Lang.Exception ex) { }
        }
    }
}
