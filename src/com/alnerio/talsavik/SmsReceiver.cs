/*
 * Handles SMS Retriever broadcasts: when a message arrives successfully and its body contains an
 * OTP keyword, the first run of digits is stored in the shared static OTP code and published
 * through MessagingCenter. The topic depends on the shared OTPType value. Any exception during
 * handling is swallowed, so a malformed broadcast has no effect.
 */
using Android.App;
using Android.Gms.Auth.Api.Phone;
using Android.OS;
using ALNERIO.Achievo.Constants;
using System.Linq;

namespace com.alnerio.talsavik
{
    [BroadcastReceiver(Icon = "@mipmap/appicon", Enabled = true, Exported = true, Label = "@string/app_name", Permission = SmsRetriever.SendPermission)]
    [IntentFilter(new[] { SmsRetriever.SmsRetrievedAction })]
    public class SmsReceiver : Android.Content.BroadcastReceiver
    {
        // A message counts as an OTP only if its body contains at least one of these substrings.
        private static readonly string[] OtpMessageBodyKeywordSet = ["#"];
         

        public override void OnReceive(Android.Content.Context context, Android.Content.Intent intent)
        {
            try
            {
                if (intent.Action != SmsRetriever.SmsRetrievedAction)
                    return;

                var extras = intent.Extras;
                if (extras == null)
                    return;

                // If the status extra is missing, status is null and the resulting exception is
                // caught and ignored below.
                var status = (Android.Gms.Common.Apis.Statuses)extras.Get(SmsRetriever.ExtraStatus);

                switch (status.StatusCode)
                {
                    case Android.Gms.Common.Apis.CommonStatusCodes.Success:
                        var message = (string)extras.Get(SmsRetriever.ExtraSmsMessage);
                        if (!OtpMessageBodyKeywordSet.Any(k => message.Contains(k)))
                            break;

                        // The shared field is updated even when OTPType matches neither case, in
                        // which case nothing is sent.
                        AppConstants.OTP.OTPCODE = ExtractNumber(message); //OTP Code
                        if (AppConstants.OTPType == "Activation")
                        {
                            MessagingCenter.Send<object, string>(this, "ACTIVATION", AppConstants.OTP.OTPCODE);
                        }
                        else if (AppConstants.OTPType == "Login")
                        {
                            MessagingCenter.Send<object, string>(this, "OTP", AppConstants.OTP.OTPCODE);
                        }
                        break;
                    case Android.Gms.Common.Apis.CommonStatusCodes.Timeout:
                        break;
                }
            }
            catch (System.Exception)
            {

            }


        }

        // Returns the first run of digits, so "Code #4821 valid 5 min" yields "4821"; it returns
        // an empty string for null, empty or digit-free text.
        private static string ExtractNumber(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return "";
            }
            else
            {
                return System.Text.RegularExpressions.Regex.Match(text, @"\d+").Value;
            }
        }
    }
}
