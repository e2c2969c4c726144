/*
 * Groups login error identifiers as static string fields, each a key prefixed with
 * ParticipantLogin; the constructor takes nothing and sets nothing.
 */
namespace ALNERIO.Achievo.Models
{
    public class AuthError
    {
        public AuthError() { }

        public static string AccountLockedOut = "ParticipantLogin.AccountLockedOut";
        public static string InvalidUserNameOrPassword = "ParticipantLogin.InvalidUsernameOrPassword";
        /// <summary>
        /// The stored key says AccountOffline, so any comparison must use the value rather than the
        /// field name.
        /// </summary>
        public static string AccountDisabled = "ParticipantLogin.AccountOffline";
        public static string PasswordExpired = "ParticipantLogin.PasswordExpired";
        public static string AccountNotActivated = "ParticipantLogin.AccountNotActivated";
        public static string OTPInvalid = "ParticipantLogin.OtpInvalid";
        public static string InvalidFP = "ParticipantLogin.InvalidFingerprint";

    }
}
