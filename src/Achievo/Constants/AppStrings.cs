/*
 * Defines shared string values: two message texts, identifier strings named for login, FP and
 * FacialId settings, the Bearer scheme, a date format and three graph names.
 */
using System;

namespace ALNERIO.Achievo.Constants
{
    /// <summary>
    /// Every member is a public static field, neither const nor readonly, so any code can reassign
    /// it at run time and all readers see the change.
    /// </summary>
    public class AppStrings
    {
        /// <summary>
        /// These two values read as user-facing text, unlike the identifier strings that follow.
        /// </summary>
        public static string InvalidUsernamePassword = "Invalid Username / Password";
        public static string InvalidUsername = "Invalid Username";

        /// <summary>
        /// Code uses the string value, not the field name, so renaming a field is harmless but
        /// editing a value changes the identifier everywhere it is used.
        /// </summary>
        public static string UserData = "UserData";
        public static string BearerToken = "bearerToken";
        public static string TokenResponse = "tokenResponse";

        /// <summary>
        /// Most entries from here on come in pairs, one for FP and one for FacialId, with Mail and
        /// Mobile variants further down.
        /// </summary>
        public static string UserNameForFP = "usernameforFp";
        public static string UserNameForFacialId = "usernameforFacialId";
        public static string bannerMessageType = "banner";
        public static string IsFPAllowed = "isFpAllowed";
        public static string IsFacialIdAllowed = "IsFacialIdAllowed";

        public static string IsLoginViaFP = "isLoginViaFp";
        public static string IsLoginViaFacialId = "IsLoginViaFacialId";
        public static string IsFPDisabled = "isFpDisabled";
        public static string IsFacialIdDisabled = "IsFacialIdDisabled";
        public static string UserNameForFPDisabled = "usernameforFpDisabled";
        public static string UserNameForFacialIdDisabled = "usernameForFacialIdDisabled";

        public static string LastLoginUserMobile = "lastLogedinUserMobile";
        public static string LastLoginUserEmail = "lastLogedinUserEmail";
        public static string FPSensorNdStorageAvailable = "fpSensorandStorageAvailable";
        public static string FacialIdSensorNdStorageAvailable = "facialIdSensorNdStorageAvailable";
        public static string Appcode = "Appcode";

        public static string UserNameForFPMail = "usernameforFpEmail";
        public static string UserNameForFacialMail = "userNameForFacialMail";
        public static string UserNameForFPMobile = "usernameforFpMobile";
        public static string UserNameForFacialMobile = "userNameForFacialMobile";

        public static string IsLoggedIn = "IsLoggedIn";

        public static string UserIDForFP = "userIDForFp";
        public static string UserIDForFacial = "userIDForFacial";
        public static string FPLoggedInToken = "fpLoggedInToken";
        public static string FPLoggedInTime = "fpLoggedinTime";

        public static string UserName = "Username";
        /// <summary>
        /// Used as the scheme of the Authorization header that CmsData.PopulateData sends with
        /// AppConstants.bearerToken.
        /// </summary>
        public static string Bearer = "Bearer";
        public static string NexusEnvironmentKey = "Nexus-Environment-Key";
        public static string InstanceInfo = "InstanceInfo";
        public static string IsUserActivation = "isUserActivation";
        public static string IsFirstLoggedIn = "IsFirstLoggedIn";

        /// <summary>
        /// A .NET custom format: two-digit day, abbreviated month name and four-digit year,
        /// separated by spaces.
        /// </summary>
        public static string gqEndDateFormat= "dd MMM yyyy";
        public static string Invoicegraph = "invoice";
        public static string SalesGraph = "sales";
        public static string CouponGraph = "couponclaim";

        public static string OTP = "";
    }
}
