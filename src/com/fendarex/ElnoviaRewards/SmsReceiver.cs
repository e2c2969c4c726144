/*
 * Listens for SMS Retriever broadcasts and, when a retrieved message contains "#", takes its first
 * run of digits as a one-time code. It stores that code in shared static state and sends it
 * through MessagingCenter on a channel picked by the current OTP type. Other actions, missing
 * extras and timeouts return without effect, and the empty catch swallows any exception.
 */
using Android.Content;
using Android.Gms.Auth.Api.Phone;
using Android.Gms.Common.Apis;
using ALNERIO.Achievo.Constants;

namespace com.fendarex.ElnoviaRewards {
    [BroadcastReceiver(Enabled =true, Exported =true, Permission = SmsRetriever.SendPermission)]
    public class SmsReceiver : BroadcastReceiver {
        /// <summary>
        /// A message must contain at least one of these substrings, or it is dropped before any
        /// digits are extracted.
        /// </summary>
        private static readonly string[] OtpMessageBodyKeywordSet = new string[] { "#" };
        public override void OnReceive(Context? context, Intent? intent) {
            try {
                if (intent.Action is not SmsRetriever.SmsRetrievedAction) {
                    return;
                }

                var extras = intent.Extras;
                if(extras is null) {
                    return;
                }

                var smsRetrieverStatusUpdate = (Statuses)extras.Get(SmsRetriever.ExtraStatus);
                // Only Success and Timeout have cases; any other status code leaves the switch
                // without action.
                switch (smsRetrieverStatusUpdate.StatusCode) {
                    case (int)CommonStatusCodes.Success:
                        // Get SMS message contents
                        var message = (string)extras.Get(SmsRetriever.ExtraSmsMessage);
                        // Extract one-time code from the message and pass it on
                        // to the page waiting for it.
                        if (!OtpMessageBodyKeywordSet.Any(k => message.Contains(k))) {
                            return;
                        }
                        // "Your code is 4821 #x" yields "4821"; a message with no digits stores an
                        // empty code.
                        AppConstants.OTP.OTPCODE = ExtractNumber(message);

                        // Any OTPType other than these two stores the code but notifies no
                        // subscriber.
                        if(AppConstants.OTPType == "Activation") {
                            MessagingCenter.Send<object, string>(this, "ACTIVATION", AppConstants.OTP.OTPCODE);
                        } else if (AppConstants.OTPType == "Login") {
                            MessagingCenter.Send<object, string>(this, "OTP", AppConstants.OTP.OTPCODE);
                        }
                        break;
                    case (int)CommonStatusCodes.Timeout:
                        // Waiting for SMS timed out (5 minutes)
                        break;
                }
            }
            catch (Exception) {
            }

        }
        private static string ExtractNumber(string text) {
            if (string.IsNullOrEmpty(text))
                return "";

            // \d+ finds the first unbroken digit run.
            var number = System.Text.RegularExpressions.Regex.Match(text, @"\d+").Value;
            return number;
        }
    }
}
