using ALNERIO.Achievo.Platforms.Android.OTP;

namespace ALNERIO.Achievo.OTP_Service
{
    public static class CommonServices
    {
        /// <summary>
        /// Static class to check for common services 
        /// </summary>
        public static void ListenToSmsRetriever()
        {
            // A new listener per call is fine because ListenToSms keeps no state.
            ListenToSms listenToSms = new ListenToSms();
            listenToSms.ListenToSmsRetriever();
        }
    }
}
