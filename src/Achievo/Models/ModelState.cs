using Newtonsoft.Json;
using static ALNERIO.Achievo.Constants.AppConstants;

namespace ALNERIO.Achievo.Models
{
    /// <summary>
    /// Maps each server validation key to its list of messages. The dotted names are literal JSON
    /// property names, not paths, and must match the server text, though Newtonsoft compares them
    /// case-insensitively. Any key the server omits leaves its array null, so check before
    /// indexing.
    /// </summary>
    public class ModelState
    {
        /// <summary>
        /// Validation for sales claim search by date
        /// </summary>
        [JsonProperty("salesSearch.Errors.ClaimAfterDate")]
        public string[] SalesSearchErrorsClaimAfterDate { get; set; }

        /// <summary>
        /// Account has been activated already - Validation
        /// </summary>
        [JsonProperty("participantActivation.ActivationActive")]
        public string[] ParticipantActivationActivationActive { get; set; }


        /// <summary>
        /// Account is not activated yet - Validation
        /// </summary>
        [JsonProperty("accounts.AccountNotActivated")]
        public string[] ParticipantNotActivated { get; set; }

        /// <summary>
        /// Incorrect Mobile number or Email or Username - Validation
        /// </summary>
        [JsonProperty("participantActivation.ActivationInvalid")]
        public string[] ParticipantActivationActivationInvalid { get; set; }

        /// <summary>
        /// The new password cannot be same as older password - Validation 
        /// </summary>
        [JsonProperty("accounts.TheNewPasswordcannotBeSameAsOld")]
        public string[] AccountsTheNewPasswordcannotBeSameAsOld { get; set; }

        /// <summary>
        /// Your current password does not match the current password in our record.Please try again
        /// </summary>
        [JsonProperty("accounts.TheOldPasswordIsIncorrect")]
        public string[] AccountsTheOldPasswordIsIncorrect { get; set; }

        /// <summary>
        /// Incorrect OTP 
        /// </summary>
        [JsonProperty("participantActivation.OtpInvalid")]
        public string[] AccountInvalidOTP { get; set; }

        /// <summary>
        /// OTP has Expired 
        /// </summary>
        [JsonProperty("participantActivation.OtpExpired")]
        public string[] otpExpired { get; set; }

        /// <summary>
        /// Account is offline - Validation 
        /// </summary>
        [JsonProperty("accounts.AccountOffline")]

        public string[] AccountOffline { get; set; }

        /// <summary>
        /// Incorrect Mobile - Validation 
        /// </summary>
        [JsonProperty("accounts.MobileInvalid")]
        public string[] MobileInvalid { get; set; }

        /// <summary>
        /// Incorrect Email - Validation 
        /// </summary>
        [JsonProperty("accounts.EmailInvalid")]
        public string[] EmailInvalid { get; set; }

        /// <summary>
        /// User Invalid - Validation 
        /// </summary>
        [JsonProperty("accounts.UserInvalid")]
        public string[] UserInvalid { get; set; }

        /// <summary>
        /// User Invoice Number Unique - Validation 
        /// </summary>
        [JsonProperty("invoiceClaimPage.Unique")]
        public string[] UniqueInvoiceNumber { get; set; }

        /// <summary>
        /// Profile Picture Size - Validation 
        /// </summary>
        [JsonProperty("accounts.ProfilePictureSize")]
        public string[] accountsProfilePictureSize { get; set; }

        /// <summary>
        /// Binds participantActivation.UserApproval; like the others it stays null when the key is
        /// absent.
        /// </summary>
        [JsonProperty("participantActivation.UserApproval")]
        public string[] participantActivationUserApproval { get; set; }
    }
}
