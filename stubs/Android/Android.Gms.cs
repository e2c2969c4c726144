// Stands in for Google Play services' SMS Retriever (Android.Gms.*; can't be had here). A started
// retriever waits for one SMS; the host hands it one with SmsRetriever.Deliver, which sends the
// SMS_RETRIEVED broadcast (status Success and the message) to the receivers registered for it, as
// Play services does. The app-hash check Play services makes on the text is not made here.
using Android.Content;
using Android.Gms.Common.Apis;

namespace Android.Gms.Auth.Api.Phone
{
    public static class SmsRetriever
    {
        public const string SmsRetrievedAction = "com.google.android.gms.auth.api.phone.SMS_RETRIEVED";
        public const string ExtraSmsMessage = "com.google.android.gms.auth.api.phone.EXTRA_SMS_MESSAGE";
        public const string ExtraStatus = "com.google.android.gms.auth.api.phone.EXTRA_STATUS";
        public const string SendPermission = "com.google.android.gms.auth.api.phone.permission.SEND";

        private static int _listening;

        public static SmsRetrieverClient GetClient(Context context) => new();

        internal static void Listen() => Volatile.Write(ref _listening, 1);

        /// <summary>
        /// Host seam: an SMS arrives. When a retriever is waiting, it stops waiting and every receiver
        /// registered for SMS_RETRIEVED gets the broadcast, on the caller's thread (call it on the UI
        /// thread, as Android would). Returns false, and delivers nothing, when none is waiting.
        /// </summary>
        public static bool Deliver(string message)
        {
            if (Interlocked.Exchange(ref _listening, 0) == 0)
            {
                return false;
            }

            var intent = new Intent(SmsRetrievedAction)
                .PutExtra(ExtraStatus, new Statuses(CommonStatusCodes.Success))
                .PutExtra(ExtraSmsMessage, message);
            Context.Broadcast(intent);
            return true;
        }
    }

    public class SmsRetrieverClient : Java.Lang.Object
    {
        /// <summary>Starts waiting for one SMS (Play services waits up to five minutes; here, until one comes).</summary>
        public Android.Gms.Tasks.Task StartSmsRetriever()
        {
            SmsRetriever.Listen();
            return new Android.Gms.Tasks.Task();
        }
    }
}

namespace Android.Gms.Common.Apis
{
    public static class CommonStatusCodes
    {
        public const int Success = 0;
        public const int Timeout = 15;
    }

    public class Statuses : Java.Lang.Object, Android.OS.IParcelable
    {
        public Statuses(int statusCode) => StatusCode = statusCode;

        public int StatusCode { get; }
    }
}

namespace Android.Gms.Tasks
{
    public interface IOnSuccessListener
    {
        void OnSuccess(Java.Lang.Object result);
    }

    public interface IOnFailureListener
    {
        void OnFailure(Java.Lang.Exception e);
    }

    /// <summary>A task that has already succeeded: success listeners run when added, failure listeners never.</summary>
    public class Task : Java.Lang.Object
    {
        public Task AddOnSuccessListener(IOnSuccessListener listener)
        {
            listener.OnSuccess(null);
            return this;
        }

        public Task AddOnFailureListener(IOnFailureListener listener) => this;
    }
}
