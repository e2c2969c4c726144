using ALNERIO.Achievo.Constants;
using static ALNERIO.Achievo.Models.SalesClaim;

namespace ALNERIO.Achievo.Models
{
    /// <summary>
    /// App-wide static state shared by every page; values live until the process ends or code
    /// overwrites them.
    /// </summary>
    public class Global
    {
        /// <summary>
        /// To Get the User Information from Login or OTPActivation page
        /// </summary>
        public static UserData userdata = new UserData();
        public static string? password { get; set; }

        /// <summary>
        /// Created eagerly so callers can set its members without a null check.
        /// </summary>
        public static SalesClaimURL salesClaimURL { get; set; } = new SalesClaimURL();

        /// <summary>
        /// Both start as empty text rather than null, so reads before assignment never return null.
        /// </summary>
        public static string? QuizUrlUpdate { get; set; } = "";
        public static string? GameUrlUpdate { get; set; } = "";

        /// <summary>
        /// Edit Profile model
        /// </summary>
        public static EditProfileModel editProfile { get; set; } = new EditProfileModel();

        /// <summary>
        /// Global UserInfo
        /// </summary>
        public static User UserInfo { get; set; } = new User();

        /// <summary>
        /// Not Validated Claim forms Total Number of Items
        /// </summary>
        public static string? ClaimFormsTotalNumberOfItems { get; set; }

        /// <summary>
        /// My Awards Total Number of Items
        /// </summary>
        public static string? MyAwardsTotalNumberOfItems { get; set; }

        /// <summary>
        /// Not Validated Claim forms Total Number Of Items Per Page
        /// </summary>
        public static int ClaimFormsTotalNumberOfItemsPerPage { get; set; }

        /// <summary>
        /// My Awards Total Number Of Items Per Page
        /// </summary>
        public static int MyAwardsTotalNumberOfItemsPerPage { get; set; }

        /// <summary>
        /// Stays null until assigned; no default instance is created here, unlike salesClaimURL and
        /// editProfile.
        /// </summary>
        public static Points? points { get; set; }

        public static List<Platformlanguage>? AppLanguages { get; set; }

        public static string? defaultPlatformLanguage { get; set; }
    }
}
