/*
 * Holds the app's process-wide state and fixed values as static members of one class and its
 * nested classes, which pages and services read and write directly instead of passing values to
 * each other. Session values such as tokens, expiry and instance JSON, and the flags pages hand
 * on, are plain static fields. A value set by one page stays visible to every later reader until
 * something overwrites it. Server requests use the relative paths in ApiUrl, formatted and
 * appended to InstanceInfoData.ApiInstanceUrl, so the organisation-code lookup must fill
 * InstanceInfoData before any other request is built. The built-in interface texts are parsed once
 * from embedded JSON into MultiLanguage, and SelectedCultureTrans starts as the default culture's
 * entry there.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ALNERIO.Achievo.Models;
using Microsoft.Maui.Networking;
using Newtonsoft.Json;

namespace ALNERIO.Achievo.Constants
{
    /// <summary>
    /// App-wide state shared by every page and service: the session (tokens, cached instance),
    /// flags that pages pass to each other, the stored-setting keys and filters under Settings,
    /// and under ApiUrl the server paths and the built-in interface texts.
    /// </summary>
    public static class AppConstants
    {
        /// <summary>
        /// Starts as an empty string rather than null. Before sign-in, or after it is reset to
        /// empty, the absence of a token shows up only to an emptiness test such as
        /// string.IsNullOrEmpty. A bare null check would report this starting state as holding a
        /// token.
        /// </summary>
        public static string bearerToken = string.Empty;
        /// <summary>
        /// Starts empty, like bearerToken. According to the RefreshToken path's note, a refresh
        /// posts a refresh_token form field, and this is the field that holds such a token between
        /// requests. An empty value leaves nothing to send.
        /// </summary>
        public static string refreshToken = string.Empty;
        /// <summary>
        /// Unassigned, it holds default(DateTime), which is DateTime.MinValue with Kind
        /// Unspecified, so any comparison with DateTime.UtcNow reads it as already past. Writers
        /// must store a UTC time. DateTime comparisons ignore Kind, so a local time stored here
        /// would be compared as if it were UTC, shifted by the device's offset.
        /// </summary>
        public static DateTime expiresUTC;

        /// <summary>
        /// Raw JSON of the current <see cref="Instance"/>, as stored in Preferences.
        /// </summary>
        public static string instanceInfo = string.Empty;
        /// <summary>
        /// Empty until assigned. It holds a code, unlike Settings.Orgcode, which is only the
        /// Preferences key name "orgCode" under which a code is stored.
        /// </summary>
        public static string preLoggedInOrgCode = string.Empty;

        /// <summary>
        /// "Login" or "Activation": tells the SMS receiver where an incoming code goes.
        /// </summary>
        public static string OTPType = string.Empty;

        /// <summary>
        /// Starts at NetworkAccess.Unknown, which is neither Internet nor None. A check written as
        /// "== NetworkAccess.Internet" treats this starting state as offline, while "!=
        /// NetworkAccess.None" treats it as online. The two styles disagree until a real
        /// connectivity value is stored here.
        /// </summary>
        public static NetworkAccess NetworkStatus = NetworkAccess.Unknown;
        /// <summary>
        /// False by default. As a static field it keeps its value for the whole process, so
        /// whatever sets it true must also set it back when the fingerprint sign-in should no
        /// longer count as recent.
        /// </summary>
        public static bool isFPLoginRecent;

        // Invoice resubmission state handed from the history page to the add-invoice page.
        public static bool resubmit;
        /// <summary>
        /// Starts false like resubmit. Both survive page changes because they are static, so a
        /// value left true by one resubmission is still true the next time the add-invoice page
        /// reads it, unless something resets it.
        /// </summary>
        public static bool reSubmitFile;
        /// <summary>
        /// Empty until assigned. If an empty id is formatted into a one-placeholder path such as
        /// ResubmitInvoiceId, the result is "api/invoice-claims/", the collection path rather than
        /// one invoice. With "42" the same path gives "api/invoice-claims/42".
        /// </summary>
        public static string resubmitId = string.Empty;
        /// <summary>
        /// Empty until assigned; a file name kept as plain text. The InvoiceReClaimFileUpload
        /// request names the file a new upload replaces in its deleted_0 part.
        /// </summary>
        public static string deletedFileName = string.Empty;
        /// <summary>
        /// Empty until assigned. It is a separate field from resubmitId, so writing one leaves the
        /// other unchanged.
        /// </summary>
        public static string getInvoiceId = string.Empty;

        // Product picked in the product-attribute pop-up.
        public static string existingProductId = string.Empty;
        /// <summary>
        /// With existingProductId, this holds the pop-up's last pick. Both are empty until a
        /// product is picked, and both keep that pick until overwritten, even after the pop-up
        /// closes.
        /// </summary>
        public static string getProduct = string.Empty;

        // Offline queue replay (App.xaml.cs).
        public static bool InvoiceOfflineSync;
        /// <summary>
        /// False at start, like InvoiceOfflineSync. Every caller shares this one value, so code
        /// that marks a replay as in progress here must clear it on every exit, failures included.
        /// Otherwise later replays keep seeing it set.
        /// </summary>
        public static bool couponSyncIsInProgress;
        /// <summary>
        /// False at start. It is a process-wide flag, read and written as a plain field with no
        /// other bookkeeping in this class.
        /// </summary>
        public static bool IsResuming;

        /// <summary>
        /// Activation web form data (GetActivationWeburl) and the HTML fetched for it.
        /// </summary>
        public static WebResponse Web = new WebResponse();

        /// <summary>
        /// Puts back an empty invoice history filter; the filter is never left null.
        /// </summary>
        public static void clearInvoiceFilter()
        {
            // Assigns a new filter object instead of clearing the fields of the current one. Code
            // that kept a reference to the old filter still sees its old values, while every later
            // read of Settings.InvoiceHistoryFilter gets the empty one. SalesClaimFilter and
            // SearchFilter are left as they were, although SalesClaimFilter has the same type.
            Settings.InvoiceHistoryFilter = new Claim.InvoiceClaimFilter();
        }

        /// <summary>
        /// A nested static class with its own type initializer, separate from AppConstants. Its
        /// field initializers, including the SearchFilter object that reads
        /// Data.couponRecordsToFetch, run no later than the first read of one of its static fields,
        /// not when AppConstants is first touched. Reading only its const keys does not trigger
        /// them, because const values are compiled into the caller.
        /// </summary>
        public static class Settings
        {
            /// <summary>
            /// Preferences key names; they must stay the same across releases. "orgCode" is also
            /// the key the splash screen reads directly.
            /// </summary>
            public const string Username = "username";
            /// <summary>
            /// Being a const, its text is copied into every assembly that reads it at compile time.
            /// Changing it does not move values already saved on devices under "orgCode", so those
            /// values would no longer be found under the new key.
            /// </summary>
            public const string Orgcode = "orgCode";

            /// <summary>
            /// "username", "email" or "mobile".
            /// </summary>
            public static string LoginType = "username";

            /// <summary>
            /// "login", "Otp" or "Activation".
            /// </summary>
            public static string LoginMode = "login";
            /// <summary>
            /// Empty until assigned. It holds a name, whereas the Username const is only the
            /// Preferences key "username" under which a name is stored.
            /// </summary>
            public static string CurrentUserName = string.Empty;
            /// <summary>
            /// False by default. LoginMode holds a related choice as text ("login", "Otp" or
            /// "Activation"), and nothing in this class keeps the two in step: assigning one leaves
            /// the other as it was.
            /// </summary>
            public static bool IsOTPLogin;
            /// <summary>
            /// False by default, and independent of IsOTPLogin. Both can be true at the same time
            /// unless the code that sets one also clears the other.
            /// </summary>
            public static bool IsOTPActivate;
            /// <summary>
            /// False at start. Like the other static flags, it keeps its value across page changes
            /// until something resets it.
            /// </summary>
            public static bool Logout;
            /// <summary>
            /// A bool that defaults to false, so any read before a setter runs gives false.
            /// </summary>
            public static bool ShouldShowIntroBlocks;

            /// <summary>
            /// Reference ids returned by the login and activation OTP requests.
            /// </summary>
            public static string ReferenceID = string.Empty;
            /// <summary>
            /// Empty until assigned. It is kept apart from ReferenceID, so storing the id of one
            /// OTP request does not overwrite the id of the other, and each later step can send
            /// back the id of its own request.
            /// </summary>
            public static string ActivateRefID = string.Empty;

            /// <summary>
            /// "username", "email" or "mobile".
            /// </summary>
            public static string ActivateType = string.Empty;

            /// <summary>
            /// Characters that count as special in a password.
            /// </summary>
            public static string SpecialChars = "!\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~";

            /// <summary>
            /// Held as text and empty until assigned. The claim-configuration paths take an id in
            /// "{0}"; formatting an empty id leaves an empty segment. For example,
            /// Format(InvoiceClaimFields, "") gives "api/claim-configurations//invoice-fields",
            /// while "42" gives "api/claim-configurations/42/invoice-fields".
            /// </summary>
            public static string InvoiceClaimConfig = string.Empty;
            /// <summary>
            /// Empty until assigned. GetClaimProducts and GetproductHeader take the product master
            /// id as their first value and the claim configuration id as their second. Swapping the
            /// two arguments still produces a well-formed path, but one that names the wrong
            /// resources, e.g. "api/product-masters/42/products?claimConfigurationId=7" instead of
            /// 7 and 42.
            /// </summary>
            public static string InvoiceClaimProductMasterID = string.Empty;
            /// <summary>
            /// Kept as a string, so it can be shown or formatted into text directly. Arithmetic on
            /// it needs parsing first, and an empty value is not a number: int.Parse throws on it
            /// and int.TryParse returns false.
            /// </summary>
            public static string NotificationCount = string.Empty;

            /// <summary>
            /// "email", "sms" or "mobilePush".
            /// </summary>
            public static string NotificationPreferrenceType = string.Empty;
            /// <summary>
            /// Empty until assigned. The two points statement paths take a promotion id as their
            /// third value, so an empty one leaves "promotionId=" with nothing after it at the end
            /// of the query.
            /// </summary>
            public static string promotionId = string.Empty;

            // Points statement date range.
            public static DateTime FromDate;
            /// <summary>
            /// Like FromDate, it is DateTime.MinValue until assigned. The points statement paths
            /// take fromDate and toDate as their first two values, and how a date is written into
            /// that query is left to the caller.
            /// </summary>
            public static DateTime ToDate;

            /// <summary>
            /// Non-null from this initializer onward, and still non-null after clearInvoiceFilter,
            /// which swaps in a new object. Readers can use its members without a null check as
            /// long as nothing assigns null here.
            /// </summary>
            public static Claim.InvoiceClaimFilter InvoiceHistoryFilter = new Claim.InvoiceClaimFilter();
            /// <summary>
            /// The same type as InvoiceHistoryFilter but a separate object, so changing one filter
            /// leaves the other unchanged. clearInvoiceFilter resets only the invoice history
            /// filter, not this one.
            /// </summary>
            public static Claim.InvoiceClaimFilter SalesClaimFilter = new Claim.InvoiceClaimFilter();
            /// <summary>
            /// Page numbers start at 1 here. The page size is read from Data.couponRecordsToFetch
            /// once, when Settings is initialised. Every other member of the filter keeps its
            /// type's default until a page sets it.
            /// </summary>
            public static Claim.CouponClaimHistoryFilterSettings SearchFilter = new Claim.CouponClaimHistoryFilterSettings
            {
                itemsPerPage = Data.couponRecordsToFetch,
                pageNumber = 1
            };
        }

        /// <summary>
        /// One shared slot for a code, so a newer code replaces the previous one. OTPType is what
        /// tells a reader which flow the stored code belongs to.
        /// </summary>
        public static class OTP
        {
            /// <summary>
            /// Last code read from an SMS.
            /// </summary>
            public static string OTPCODE = string.Empty;
        }

        /// <summary>
        /// A process-wide home for the line items of the invoice being built, so the pages that
        /// add, edit and submit lines all work on the same collection.
        /// </summary>
        public static class ClaimItems
        {
            /// <summary>
            /// An ObservableCollection raises CollectionChanged on Add, Remove and Clear, so views
            /// bound to it refresh. Assigning a new collection to this field raises no such event,
            /// and a view still bound to the old instance keeps showing it. Calling Clear() empties
            /// the list while keeping the instance that bindings use.
            /// </summary>
            public static ObservableCollection<InvoiceSubsmissionRequestModel.InvoiceSubmissionRequest.SalesLineItem> lineItems =
                new ObservableCollection<InvoiceSubsmissionRequestModel.InvoiceSubmissionRequest.SalesLineItem>();
        }

        /// <summary>
        /// What the add-product page hands on to the product search page.
        /// </summary>
        public static class InvoiceTransitData
        {
            /// <summary>
            /// A plain List, unlike ClaimItems.lineItems, so adding or removing items raises no
            /// change events. A page that shows these items has to re-read or rebind after a change
            /// to see it.
            /// </summary>
            public static List<InvoiceSubsmissionRequestModel.FieldArray> AdditionalFieldItems =
                new List<InvoiceSubsmissionRequestModel.FieldArray>();
            /// <summary>
            /// Null until assigned. A read before any product is handed on gives null, not an empty
            /// product, so readers need a null check.
            /// </summary>
            public static Claim.Product InvoiceClaimTransitData;
            /// <summary>
            /// False by default; a bool handed on together with the two fields above it.
            /// </summary>
            public static bool isAdditionalLineItemField;
        }

        /// <summary>
        /// Invoice approval stages; compared by name with the upper-cased invoice status.
        /// </summary>
        public enum InvoiceHistoryStatus
        {
            /// <summary>
            /// The default underlying values run from 0 to 4 in declaration order. Matching is by
            /// name: a status "Recheck" upper-cases to "RECHECK" and matches RECHECK, but "Pend for
            /// approval" upper-cases to "PEND FOR APPROVAL", which matches nothing because member
            /// names have no spaces. Renaming a member changes which statuses match it.
            /// </summary>
            PENDFORAPPROVAL,
            /// <summary>
            /// Value 1. Only a status whose upper-cased text is exactly this name matches it, so
            /// "PENDINGFORGM APPROVAL" with a space would not.
            /// </summary>
            PENDINGFORGMAPPROVAL,
            PENDINGFORVPAPPROVAL,
            /// <summary>
            /// Value 3. Like every member here it is written in capitals, because the text it is
            /// compared with has been upper-cased first.
            /// </summary>
            RECHECK,
            /// <summary>
            /// Value 4, the last member. A status outside these five names matches none of them;
            /// for example "APPROVED" has no member in this enum.
            /// </summary>
            REJECTED
        }

        /// <summary>
        /// Decisions sent with SubmitClaimApproveReject; the names are the values sent.
        /// </summary>
        public enum InvoiceStatus
        {
            /// <summary>
            /// Approved.ToString() gives "Approved", the text that is sent, and its underlying
            /// value is 0. Renaming the member changes the value the server receives.
            /// </summary>
            Approved,
            /// <summary>
            /// Value 1, sent as "Rejected". The capitalisation of the member name is the
            /// capitalisation sent on the wire.
            /// </summary>
            Rejected
        }

        /// <summary>
        /// One shared text slot that is empty until a promotion's settings are stored. While empty
        /// it equals neither "quantity" nor "value".
        /// </summary>
        public static class Threshold
        {
            /// <summary>
            /// The promotion's "runPromotionMetricsOn": "quantity" or "value".
            /// </summary>
            public static string promotionMetricsOn = string.Empty;
        }

        /// <summary>
        /// Holds the date-time format string shared by callers, so every formatting or parsing call
        /// uses the same pattern.
        /// </summary>
        public static class DateConstants
        {
            /// <summary>
            /// Four-digit year, two-digit month and day, then 24-hour time (HH runs 00 to 23; hh
            /// would be 12-hour). It has no fraction of a second and no offset, so the text does
            /// not say whether a time is UTC or local. In .NET formats ":" is the culture's time
            /// separator; passing CultureInfo.InvariantCulture keeps colons on every locale, while
            /// "-" is a literal.
            /// </summary>
            public const string ShortDateTimeFormat = "yyyy-MM-dd HH:mm:ss";
        }

        /// <summary>
        /// Holds a single status text as a const.
        /// </summary>
        public static class ConSentEinvoice
        {
            /// <summary>
            /// As a const, this text is compiled into every caller. Ordinal string comparison is
            /// case-sensitive, so "Issued" is not equal to "ISSUED" or "issued" unless the caller
            /// compares ignoring case.
            /// </summary>
            public const string ISSUED = "Issued";
        }

        /// <summary>
        /// Which redemption catalogues the programme offers (from the app settings).
        /// </summary>
        public static class catalogReferencesFlag
        {
            /// <summary>
            /// Reads false until the app settings set it, as does isExperience. Before that,
            /// neither catalogue counts as offered.
            /// </summary>
            public static bool isMerchandise;
            /// <summary>
            /// Independent of isMerchandise: both, one or neither of the two flags can be true.
            /// </summary>
            public static bool isExperience;
        }

        /// <summary>
        /// Server addresses and paths, and the interface texts.
        ///
        /// Every path below is relative and is appended to InstanceInfoData.ApiInstanceUrl (an
        /// absolute URL ending in "/"), except GetInstanceInfo, which is appended to
        /// InstanceFetchURL. "{0}", "{1}"... are filled with string.Format, either before or after
        /// the base is prepended, as each caller does; the base URL must not contain "{" or "}".
        /// Values are not URL-encoded by the callers. Verbs are noted where a path serves more
        /// than one.
        /// </summary>
        public static class ApiUrl
        {
            /// <summary>
            /// Where the organisation-code lookup goes, before any instance is known. A setting:
            /// it points at this machine by default; a host or a test may change it.
            /// </summary>
            public static string InstanceFetchURL = "http://127.0.0.1:5080/";

            /// <summary>
            /// The instance chosen by organisation code; ApiInstanceUrl is the base of all other
            /// requests. Null until an organisation code has been looked up or restored.
            /// </summary>
            public static Instance InstanceInfoData;

            /// <summary>
            /// Value of the Nexus-Environment-Key header on ordinary POST requests (other requests
            /// send InstanceInfoData.EnvironmentKey).
            /// </summary>
            public static string NexusEnvironmentKey = "achievo-local";

            /// <summary>
            /// Opened in the browser from the login page, before an instance is known; they follow
            /// InstanceFetchURL.
            /// </summary>
            public static string TermsAndConditionsUrl => InstanceFetchURL + "legal/termsofuse";
            /// <summary>
            /// Both URLs are computed on every read rather than stored, so a new InstanceFetchURL
            /// takes effect at once. The concatenation adds no separator, so InstanceFetchURL must
            /// end with "/"; otherwise "legal" runs straight into the last part of the base.
            /// </summary>
            public static string PrivacyPolicyUrl => InstanceFetchURL + "legal/privacypolicy";

            // ---- Login and account (LoginService) ----

            /// <summary>GET InstanceFetchURL + Format(GetInstanceInfo, orgCode): the Instance JSON.</summary>
            public const string GetInstanceInfo = "api/instances/{0}";
            /// <summary>POST form: username, password (or the OTP for an OTP login).</summary>
            public const string Token = "api/token";
            /// <summary>POST form: refresh_token.</summary>
            public const string RefreshToken = "api/token/refresh";
            /// <summary>POST form: username, fptoken.</summary>
            public const string FingerprintToken = "api/token/fingerprint";
            /// <summary>GET: SystemSettings (defaultPlatformLanguage, platformLanguages).</summary>
            public const string GetSystemSettings = "api/system-settings";
            /// <summary>GET Format(X, loginId, loginType): AcctDetails.</summary>
            public const string GetUserAccountDetails = "api/account/details?loginId={0}&loginType={1}";
            /// <summary>POST: sends a login OTP; answers {ReferenceID}.</summary>
            public const string SendOTP = "api/otp/login";
            /// <summary>POST: sends an activation OTP; answers {ReferenceID}.</summary>
            public const string SendActivationOTP = "api/otp/activation";
            /// <summary>POST form: username.</summary>
            public const string PasswordResetLink = "api/account/password-reset";
            /// <summary>GET: the signed-in user's UserData.</summary>
            public const string ProfileInfo = "api/profile";
            /// <summary>PUT form: phoneNumber, firstName.</summary>
            public const string UpdateProfile = "api/profile";
            /// <summary>GET: UserPanVerification.</summary>
            public const string UserPanVerification = "api/profile/pan-verification";
            /// <summary>POST JSON: LoginReport.</summary>
            public const string LoginActivityReport = "api/reports/login-activity";
            /// <summary>POST JSON: UserDeviceInfo.</summary>
            public const string CreatePlayerID = "api/devices";
            /// <summary>PUT JSON: UserDeviceInfo.</summary>
            public const string UpdatePlayerID = "api/devices";
            /// <summary>GET Format(BASE + X, deviceId).</summary>
            public const string CheckPlayerID = "api/devices/{0}";
            /// <summary>GET: AppUpdate.</summary>
            public const string CheckAppUpdate = "api/app-version";
            /// <summary>
            /// Has no placeholders, so passing it through string.Format returns it unchanged. It is
            /// used exactly as written after ApiInstanceUrl.
            /// </summary>
            public const string ChangePassword = "api/account/change-password";
            /// <summary>
            /// Joined to the base as ApiInstanceUrl + "api/account/security-question". This works
            /// only because the base ends in "/" and the path does not start with one; with plain
            /// concatenation, a leading "/" here would produce "//".
            /// </summary>
            public const string UpdateSecurityQstnAns = "api/account/security-question";

            // ---- Activation and app settings ----

            public const string ActivateUser = "api/activation/validate-code";
            /// <summary>
            /// Has no placeholders, so Format leaves it as it is. Any value that identifies the
            /// user or the code has to travel outside the path.
            /// </summary>
            public const string ValidateUserActivationOTP = "api/activation/validate-otp";
            /// <summary>
            /// Shares the "api/activation/" prefix with the paths around it. Nothing here builds
            /// them from a common part, so changing the prefix means editing each constant.
            /// </summary>
            public const string ActivateServicePath = "api/activation/activate";
            /// <summary>
            /// The Web object this request's data goes into is created empty at start, so it is
            /// never null, even before this request runs.
            /// </summary>
            public const string GetActivationWeburl = "api/activation/web-url";
            /// <summary>
            /// Differs from LanguageServicePathPostLogin only by the "/public" segment. They are
            /// separate constants, so editing one leaves the other pointing where it did.
            /// </summary>
            public const string LanguageServicePathPreLogin = "api/settings/public";
            /// <summary>
            /// The counterpart of LanguageServicePathPreLogin. It ends at "api/settings", with no
            /// sub-path and no placeholder.
            /// </summary>
            public const string LanguageServicePathPostLogin = "api/settings";

            // ---- Claim configurations and products ----

            public const string ClaimConfig = "api/claim-configurations/{0}";
            /// <summary>
            /// The collection path with no id. ClaimConfig formatted with "42" gives
            /// "api/claim-configurations/42", while this constant names the configurations as a
            /// whole.
            /// </summary>
            public const string getConfig = "api/claim-configurations";
            /// <summary>
            /// One placeholder for the claim configuration id. For example, Format(X, "42") gives
            /// "api/claim-configurations/42/eligible-organisations".
            /// </summary>
            public const string getEligibleOrganisation = "api/claim-configurations/{0}/eligible-organisations";
            /// <summary>
            /// Shares its id segment with InvoiceBasedClaimGetFields but ends in "/invoice-fields"
            /// instead of "/fields". They are different resources, so swapping the two constants
            /// changes which field set is requested.
            /// </summary>
            public const string InvoiceClaimFields = "api/claim-configurations/{0}/invoice-fields";
            /// <summary>
            /// One placeholder. Format(X, "42") gives "api/claim-configurations/42/fields".
            /// </summary>
            public const string InvoiceBasedClaimGetFields = "api/claim-configurations/{0}/fields";
            /// <summary>
            /// Has no placeholder, so nothing about a particular client can be formatted into the
            /// path.
            /// </summary>
            public const string getClientDetails = "api/clients/details";
            /// <summary>Format(X, productMasterId, claimConfigurationId).</summary>
            public const string GetClaimProducts = "api/product-masters/{0}/products?claimConfigurationId={1}";
            /// <summary>Format(X, productMasterId, claimConfigurationId).</summary>
            public const string GetproductHeader = "api/product-masters/{0}/attribute-headers?claimConfigurationId={1}";
            /// <summary>
            /// Has no placeholder, so attribute values cannot be formatted into the path itself.
            /// </summary>
            public const string getProductsByAttributes = "api/products/search-by-attributes";
            /// <summary>
            /// This is getProductsByAttributes plus "/resubmission". They are two separate
            /// constants, so editing one leaves the other unchanged.
            /// </summary>
            public const string getResubmissionProductsByAttributes = "api/products/search-by-attributes/resubmission";
            /// <summary>
            /// A fixed path under "api/products/" with no placeholder.
            /// </summary>
            public const string productSelection = "api/products/selection";
            /// <summary>
            /// A fixed path under "api/products/", sibling to productSelection.
            /// </summary>
            public const string GetProductDescription = "api/products/descriptions";

            // ---- Invoice claims ----

            /// <summary>POST JSON: InvoiceSubmissionRequestNew (both submit paths).</summary>
            public const string SubmitInvoice = "api/invoice-claims";
            /// <summary>
            /// Same text as SubmitInvoice and ReSubmitInvoice; the three constants differ only in
            /// name. The request verb (POST for the two submit paths, PUT for resubmission) is what
            /// tells the server which action is meant. Editing one constant does not change the
            /// others.
            /// </summary>
            public const string SubmitInvoiceClaimRequest = "api/invoice-claims";
            /// <summary>PUT JSON: InvoiceReSubmissionRequestNew.</summary>
            public const string ReSubmitInvoice = "api/invoice-claims";
            /// <summary>GET: the invoice as stored, for resubmission.</summary>
            public const string ResubmitInvoiceId = "api/invoice-claims/{0}";
            /// <summary>GET: the invoice's file list; POST multipart: adds a file.</summary>
            public const string DownloadFiles = "api/invoice-claims/{0}/files";
            /// <summary>
            /// Same text as DownloadFiles: a GET lists the invoice's files and a multipart POST
            /// adds one. For example, Format(X, "42") gives "api/invoice-claims/42/files".
            /// </summary>
            public const string InvoiceClaimFileUpload = "api/invoice-claims/{0}/files";
            /// <summary>POST multipart: a new file, and deleted_0 = the file it replaces.</summary>
            public const string InvoiceReClaimFileUpload = "api/invoice-claims/{0}/files/replace";
            /// <summary>POST form: fileLocation, fileName, filePath, fileType; answers the file's bytes.</summary>
            public const string DownloadInvoiceFile = "api/invoice-claims/{0}/files/download";
            /// <summary>
            /// Empty filters are cut out by their "&amp;key=" text afterwards, and the caller may
            /// append "itemsPerPage=..&amp;pageNumber=.." directly, hence the trailing "&amp;".
            /// </summary>
            public const string InvoiceClaimHistory = "api/invoice-claims/history?claimConfigurationId={0}&status={1}&invoiceNumber={2}&sku={3}&fromClaimDate={4}&toClaimDate={5}&fromSellingDate={6}&toSellingDate={7}&";
            /// <summary>
            /// One placeholder, the claim configuration id. The query already has its first
            /// parameter, so anything a caller adds must start with "&amp;", not a second "?". For
            /// example: "api/invoice-claims/approvals?claimConfigurationId=42&amp;status=...".
            /// </summary>
            public const string InvoiceClaimApproval = "api/invoice-claims/approvals?claimConfigurationId={0}";
            /// <summary>The caller appends "&amp;status=..&amp;toClaimDate=.." and so on.</summary>
            public const string InvoiceClaimApprovalListWithFilter = "api/invoice-claims/approvals?claimConfigurationId={0}&invoiceNumber={1}&itemsPerPage={2}&sku={3}&sellingUser={4}";
            /// <summary>PUT form: invoiceId, lineItemId, status, message.</summary>
            public const string ApproveInvoiceClaim = "api/invoice-claims/approvals";
            /// <summary>The caller appends "&amp;StartDate=.." and "&amp;EndDate=..".</summary>
            public const string InventoryClaimHistory = "api/inventory-claims/history?pageNumber={0}&itemsPerPage={1}";

            // ---- Coupon claims ----

            /// <summary>Empty filters are cut out by their "&amp;key=" text afterwards.</summary>
            public const string CouponClaimHistory = "api/coupon-claims/history?status={0}&couponCode={1}&productId={2}&claimedDate={3}";
            /// <summary>POST JSON: CouponSubmissionRequest.</summary>
            public const string SubmitClaimRequest = "api/coupon-claims";
            /// <summary>POST JSON: the dealer, product, thickness and scanned coupons of a claim.</summary>
            public const string SubmitDealerInfo = "api/coupon-claims/dealer-info";

            // ---- Sales claims ----

            /// <summary>
            /// Format(X, claimConfigurationId, itemsPerPage, pageNumber, userId); the caller appends
            /// "&amp;salesStartDate=..", "&amp;salesEndDate=..", "&amp;searchTerm=..", "&amp;salesClaimStatus=..".
            /// </summary>
            public const string SalesClaim = "api/sales-claims/{0}/sales?itemsPerPage={1}&pageNumber={2}&userId={3}";
            /// <summary>
            /// Format(X, claimConfigurationId, saleId): GET the sale's claim state; POST form
            /// isChallenged (True/False), challengeReason: claims or challenges the sale.
            /// </summary>
            public const string TheClaimSubmit = "api/sales-claims/{0}/sales/{1}";
            /// <summary>POST form: resolveReason, claimedByUser.</summary>
            public const string ResolveSalesClaim = "api/sales-claims/{0}/sales/{1}/resolution";
            /// <summary>Format(X, audienceId, userId): "true" or "false".</summary>
            public const string SalesAudience = "api/audiences/{0}/members/{1}";
            /// <summary>
            /// Keyed by audience id, like the first value of SalesAudience. For example, Format(X,
            /// "5") gives "api/audiences/5/claim-history".
            /// </summary>
            public const string GetClaimHistory = "api/audiences/{0}/claim-history";
            /// <summary>
            /// The same path plus "/header". Formatting both constants with the same audience id
            /// gives a claim history list and its header for that one audience.
            /// </summary>
            public const string GetClaimHistoryHeader = "api/audiences/{0}/claim-history/header";

            // ---- Charts (year or page id) ----

            public const string GetInvoiceMonthlyChart = "api/charts/invoice-claims/{0}";
            /// <summary>
            /// Has the same single-placeholder shape as the other chart paths; only the segment
            /// after "api/charts/" differs. For example, Format(X, id) gives
            /// "api/charts/coupon-claims/" followed by the id.
            /// </summary>
            public const string GetCouponMonthlyChart = "api/charts/coupon-claims/{0}";
            /// <summary>
            /// The same shape, under "api/charts/sales-claims/".
            /// </summary>
            public const string GetSalesMonthlyChart = "api/charts/sales-claims/{0}";
            /// <summary>
            /// The same shape, under "api/charts/monthly-sales/". Compare GetHubMonthlySale, which
            /// uses the same final segment under "api/hub/".
            /// </summary>
            public const string GetMonthlySaleChart = "api/charts/monthly-sales/{0}";

            // ---- Dealers ----

            /// <summary>POST form: code.</summary>
            public const string GetStateList = "api/dealers/states";
            /// <summary>
            /// No placeholder and no query, unlike GetDealerList and GetDealerProfile.
            /// </summary>
            public const string GetProductList = "api/dealers/products";
            /// <summary>
            /// The state goes straight into the query as written. Format(X, "A B") gives
            /// "api/dealers?state=A B", with the space unencoded in this string.
            /// </summary>
            public const string GetDealerList = "api/dealers?state={0}";
            /// <summary>
            /// The product value also goes into the query unencoded. A value containing "&amp;"
            /// ends the parameter early: "A&amp;B" gives "product=A&amp;B", which a server reads as
            /// product "A" followed by a separate parameter "B".
            /// </summary>
            public const string GetDealerProfile = "api/dealers/product-profiles?product={0}";
            /// <summary>POST form: productProfile, productName.</summary>
            public const string GetProductThickness = "api/dealers/product-thicknesses";

            // ---- Content, menus and hub ----

            /// <summary>POST form: token; answers the image bytes.</summary>
            public const string GetFileLibrary = "api/cms/file-library";
            /// <summary>Format(X, pageId, culture): the page HTML.</summary>
            public const string ContentPageServiceTemplate = "api/cms/pages/{0}?culture={1}";
            /// <summary>The image token is appended directly.</summary>
            public const string MenuArticleImageServiceTemplate = "api/cms/images/";
            /// <summary>
            /// Takes two values, a page id and then a culture. For example, Format(X, "9", "fr-FR")
            /// gives "api/faq-pages/9/articles?culture=fr-FR", using the same culture-name form as
            /// the CultureName entries in ApiLanguageJson.
            /// </summary>
            public const string QuestionPagesArticles = "api/faq-pages/{0}/articles?culture={1}";
            /// <summary>Format(BASE + X, messagePageId, articleId, culture).</summary>
            public const string MessageArticleDetailServiceTemplate = "api/message-pages/{0}/articles/{1}?culture={2}";
            /// <summary>GET Format(X, messagePageId, culture) (PagesService.GetMessagePageArticle).</summary>
            public const string GetMessagePageArticle = "api/message-pages/{0}/articles?culture={1}";
            /// <summary>
            /// No placeholders. GlobalMenu is this path plus "/global".
            /// </summary>
            public const string PlatformMenuUrl = "api/menus";
            /// <summary>
            /// A fixed path with no placeholder, under the same "api/menus" prefix as
            /// PlatformMenuUrl.
            /// </summary>
            public const string GlobalMenu = "api/menus/global";
            /// <summary>
            /// GET Format(BASE + X, hubPageId, culture): a hub page with its components (also
            /// PagesService.GetHubPIndividualComponents without a payload).
            /// </summary>
            public const string HubDataServicePath = "api/hub/pages/{0}?culture={1}";
            /// <summary>
            /// POST form item = the hub item JSON, Format(BASE + X, itemId, culture): one
            /// component's data (goal quest, promotion, cms, league). Also used by
            /// PagesService.GetHubPIndividualComponents with a payload and GetHubPageComponent.
            /// </summary>
            public const string GetHubPageComponents = "api/hub/components/{0}?culture={1}";
            /// <summary>GET Format(X, leagueId, culture) (PagesService.GetLeagueComponents).</summary>
            public const string GetLeagueComponents = "api/hub/leagues/{0}?culture={1}";
            /// <summary>
            /// One placeholder. It has the same final segment as GetMonthlySaleChart, but sits
            /// under "api/hub/" rather than "api/charts/".
            /// </summary>
            public const string GetHubMonthlySale = "api/hub/monthly-sales/{0}";

            // ---- Notifications ----

            public const string GetnotificationUnreadCount = "api/notifications/unread-count";
            /// <summary>
            /// Format(X, 20) gives "api/notifications?count=20". string.Format uses the current
            /// culture, but an int formatted this way gets no group separators.
            /// </summary>
            public const string NotificationMessages = "api/notifications?count={0}";
            /// <summary>
            /// Identical text to NotificationDelete. A GET on it reads a message and a DELETE
            /// removes it, so only the verb decides the effect on the same URL.
            /// </summary>
            public const string NotificationMessageDetail = "api/notifications/{0}";
            /// <summary>PUT form: status.</summary>
            public const string NotificationStatus = "api/notifications/{0}/status";
            /// <summary>DELETE.</summary>
            public const string NotificationDelete = "api/notifications/{0}";
            /// <summary>Format(BASE + X, key, email, sms, mobilePush).</summary>
            public const string GetNotificationPrefference = "api/notification-preferences?key={0}&email={1}&sms={2}&mobilePush={3}";
            /// <summary>POST form: type, userId, optInStatus.</summary>
            public const string UpdateNotificationPrefference = "api/notification-preferences";

            // ---- Points, redemption and promotions ----

            /// <summary>GET: PointsSummary (PagesService.FetchPoints).</summary>
            public const string FetchPoints = "api/points/summary";
            /// <summary>GET Format(X, fromDate, toDate, promotionId).</summary>
            public const string GetEarnedPointStatement = "api/points/statement/earned?fromDate={0}&toDate={1}&promotionId={2}";
            /// <summary>
            /// Takes the same three values in the same order as GetEarnedPointStatement; only the
            /// "earned"/"redeemed" segment differs. Swapping fromDate and toDate yields a range
            /// whose start is after its end.
            /// </summary>
            public const string GetRedeemedPointStatement = "api/points/statement/redeemed?fromDate={0}&toDate={1}&promotionId={2}";
            /// <summary>
            /// Contains no placeholder, so string.Format returns it unchanged.
            /// </summary>
            public const string RedeemPointsTemplate = "api/redemption/catalogue-sso";
            /// <summary>
            /// The sibling of RedeemPointsTemplate under "api/redemption/". catalogReferencesFlag
            /// holds one flag for each of these two catalogue kinds.
            /// </summary>
            public const string experienceCatalogueSSO = "api/redemption/experience-sso";
            /// <summary>GET Format(X, numberOfItems).</summary>
            public const string GetMostRedeemedProducts = "api/redemption/most-redeemed?count={0}";
            /// <summary>
            /// For example, Format(X, "12") gives "api/promotions/12". GetPromotionID is
            /// "api/promotions/current", under the same prefix, so an id of "current" would produce
            /// that same URL.
            /// </summary>
            public const string GetPromotionHub = "api/promotions/{0}";
            /// <summary>
            /// Formatted with the same promotion id as GetPromotionHub. It adds "/thresholds" after
            /// the id.
            /// </summary>
            public const string GetpromotionThresholdDetails = "api/promotions/{0}/thresholds";
            /// <summary>
            /// Also keyed by promotion id. It adds "/achievements" after the id.
            /// </summary>
            public const string GetUserAchievementThreshold = "api/promotions/{0}/achievements";
            /// <summary>GET: the current promotion's id (PagesService.GetPromotionID).</summary>
            public const string GetPromotionID = "api/promotions/current";
            /// <summary>
            /// One placeholder, giving "api/threshold-award-pages/" followed by the id.
            /// </summary>
            public const string GetThresholdAwardPages = "api/threshold-award-pages/{0}";

            // ---- Goal quest ----

            /// <summary>Format(BASE + X, goalQuestId, "", culture); the second value is not sent.</summary>
            public const string GetGoalQuestPage = "api/goalquest/{0}?culture={2}";
            /// <summary>
            /// Unlike GetGoalQuestPage, it has only "{0}" and no culture parameter. For example,
            /// Format(X, "7") gives "api/goalquest/7/manager".
            /// </summary>
            public const string GetGQManagerView = "api/goalquest/{0}/manager";
            /// <summary>
            /// The manager path plus "/report", under the same goal quest id. Format(X, "7") gives
            /// "api/goalquest/7/manager/report".
            /// </summary>
            public const string DownloadGQMFiles = "api/goalquest/{0}/manager/report";
            /// <summary>POST form: goalQuestPageId, targetLevel.</summary>
            public const string SetSelectedReward = "api/goalquest/reward-selection";

            // ---- Users and profile pictures ----

            /// <summary>GET Format(X, userId): {profileImage}.</summary>
            public const string GetUserProfilePic = "api/users/{0}/profile-picture";
            /// <summary>GET: the signed-in user's {profileImage}.</summary>
            public const string GetUserProfilePicture = "api/profile/picture";
            /// <summary>POST: the new picture's bytes.</summary>
            public const string ManageUserProfilePic = "api/profile/picture";
            /// <summary>GET (PagesService.GetConfig).</summary>
            public const string Config = "api/config";

            // ---- Interface texts ----

            public const string DefaultCulture = "en-GB";
            /// <summary>
            /// Starts as a copy of the DefaultCulture const, "en-GB", but unlike that const it is a
            /// field that can be reassigned. Changing it leaves DefaultCulture unchanged, and it
            /// does not change the entry SelectedCultureTrans picked at start, which was looked up
            /// by DefaultCulture.
            /// </summary>
            public static string DefaultPlatformLanguage = DefaultCulture;

            /// <summary>
            /// The language picked in the menu ("English", "French", "Hindi"); empty until one is
            /// picked.
            /// </summary>
            public static string lastChosenCulture = string.Empty;

            /// <summary>
            /// The interface texts of every culture the app offers, one Language object each.
            /// </summary>
            public const string ApiLanguageJson = """
                [
                    {
                        "CultureName": "en-GB",
                        "MissedGoalText": "You did not reach your goal this time. Keep going!",
                        "GoalText": "Goal ",
                        "NoRewardsFound": "No rewards found",
                        "NoGoalSelectedTrans": "Please select one goal",
                        "YouEarnedText": "You earned",
                        "pointsText": "points",
                        "CongratulationText": "Congratulations!",
                        "InvaliduserName": "Invalid username",
                        "InvalidEmailId": "Invalid email address",
                        "PwdMandatory": "Password is required",
                        "userMandatory": "Username is required",
                        "EmailMandatory": "Email address is required",
                        "ValidEmailToast": "Please enter a valid email address",
                        "PreviousLoginToast": "You are offline. Please sign in with the account last used on this device.",
                        "ProfileUpdateSuccessText": "Profile updated successfully",
                        "profileFailedText": "Profile update failed. Please try again.",
                        "ProfileNamePhNoCheck": "Please enter your name and mobile number",
                        "Maximum2MBCheck": "The file must not be larger than 2 MB",
                        "MandatoryText": " is mandatory",
                        "FileExceedCheckTrans": "You have reached the maximum number of files for this claim",
                        "UnabletostorefilesTrans": "Unable to store files. Please allow access to photos and media.",
                        "FileSupportCheckTrans": "File upload is not supported for this claim",
                        "DuplicateFileCheckTrnas": "This file has already been added",
                        "FileTypeCheckTrans": "This file type is not supported",
                        "FileUploadExceedCheckTrans": "The file is larger than the maximum allowed size",
                        "AchievoInvoicesTrans": "AchievoInvoices/",
                        "OfflineDataSyncForInvoice": "Your offline invoices are being submitted",
                        "InvoiceNoCheck": "Please enter the invoice number",
                        "InvoiceDateCheck": "Please select the invoice date",
                        "FileUploadMandatoryCheck": "Please upload at least one invoice file",
                        "ProductMandatoryCheck": "Please add at least one product",
                        "NoCameraText": "No camera is available on this device",
                        "UnableTakePicText": "Unable to take a picture",
                        "FileUploadConfigText": "File upload is not configured for this claim",
                        "CachecTrans": "No offline data available. Please connect to the internet.",
                        "QtyText": "Quantity",
                        "valueText": "Value",
                        "InvoiceNumberCheckTrans": "Please enter a valid invoice number",
                        "StorageErrorTrans": "Unable to save the invoice on this device",
                        "OfflineDataToastForCurrentOrgCode": "You are offline. Please connect to the internet to submit this invoice.",
                        "OfflineDataToastForAcvo2OrgCode": "You are offline. Offline submission is only available for the organisation code ",
                        "DuplicateInvoiceNoSubmissionText": "An invoice with this number has already been submitted",
                        "FileUploadFailesTrans": "File upload failed. Please try again.",
                        "InvocieSubmissionFailedTrans": "Invoice submission failed. Please try again.",
                        "InvoiceSaleLineItemCheck": "Please check the product lines of your invoice",
                        "SomethigWentWrongTrans": "Something went wrong. Please try again later.",
                        "InvoiceSubmissionSuccessToast": "Invoice submitted successfully: ",
                        "InvoiceSubmissionToast": "Sending your invoice...",
                        "NoRecordTrans": "No records found",
                        "SettingsMenuTrans": "Settings",
                        "InternetTrans": "Please check your internet connection",
                        "LeagueTypeTrans": "League Type",
                        "PageLoadingTrans": "Loading...",
                        "AchievoTrans": "Achievo",
                        "HomePageTrans": "Home",
                        "ReedembalePoints": "Redeemable Points",
                        "AchievoPopupTrans": "Earn points for every sale: scan coupons, upload invoices and take part in promotions.",
                        "HomePopupTrans": "Your home page shows your points, promotions and the latest news at a glance.",
                        "RedeemPopupTrans": "These are the points you can redeem for rewards right now.",
                        "BiometricTrans": "Allow Fingerprint Login",
                        "BiometricTrans1": "Use your fingerprint to access your account",
                        "BiometricTrans2": "Use Fingerprint",
                        "BiometricTrans3": "Use Password",
                        "BackbtnTrans": "Back",
                        "TryAgainTrans": "Try Again",
                        "InternetConnectTrans": "You are back online",
                        "InternetDisconnectTrans": "No internet connection",
                        "OrganisationCodeTrans": "Organisation Code",
                        "btnOrgSubmitTrans": "Continue",
                        "UserNameTrans": "Username",
                        "btnOTPTrans": "Login using OTP",
                        "PasswordTextTrans": "Password",
                        "btnSubmitTrans": "Login",
                        "ForgotPasswordTextTrans": "Forgot Password",
                        "ResetHereTextTrans": "Reset here",
                        "ActivationTextTrans": "New user? Activate your account to get started.",
                        "BtnActivateTrans": "Activate Account",
                        "EnrollTextTrans": "Do you want to enrol in the programme? (New users)",
                        "btnSelfRegisterTrans": "Self Register",
                        "SubmitTrans": "Submit",
                        "PlaceholderTrans": "Enter your username",
                        "DescriptionLinkTrans": "Enter your username and we will send you a link to reset your password.",
                        "headerText_1Trans": "Verification",
                        "headerText_2Trans": "SMS Activation",
                        "infoText_1Trans": "Please enter the verification code (OTP) we sent by SMS to",
                        "infoText_2Trans": "Please enter the activation code (OTP) we sent by SMS / email",
                        "BtnReSendOTPTrans": "Resend OTP",
                        "MobileNumberTrans": "Mobile Number",
                        "EmailTrans": "Email",
                        "OTPDescription": "Use OTP as verification code",
                        "UserIDTrans": "User ID",
                        "YourBalancePoints": "Your Balance Points",
                        "Home": "Home",
                        "Contest": "Contests",
                        "Reward": "Reward",
                        "Training": "Training",
                        "EligibleProducts": "Eligible Products",
                        "NoOfDays": "No. of Days",
                        "TargetQ": "Target Quantity",
                        "AchievedQ": "Achieved Quantity",
                        "logoutTrans": "Logout",
                        "Target": "Target",
                        "Achieved": "Achieved",
                        "Win": "Win",
                        "ViewAll": "View All",
                        "News": "News",
                        "Article": "Article",
                        "RedeemNow": "Redeem Now",
                        "RewardDescription": "Use your points to choose from a wide range of rewards.",
                        "CheckOutLabelHeader": "Check out our rewards",
                        "ViewArticleContent": "Read More",
                        "HomeUploadInvoice": "Upload Invoice",
                        "HomeScanBtn": "Scan Code",
                        "HomeAllInvoice": "All Invoices",
                        "HomeExistFile": "Existing Files",
                        "InvoiceTrans": "Invoice",
                        "TransactionTrans": "Transactions",
                        "YourNameTrans": "Your Name",
                        "SaveTrans": "Save",
                        "ProfileEditHeaderTrans": "Edit Profile",
                        "NotificationHeaderTrans": "Notifications",
                        "CouponTrans": "Coupon",
                        "SalesTrans": "Sales",
                        "QtyTrans": "Qty",
                        "CostTrans": "Cost",
                        "TotalAmountTrans": "Total Amount",
                        "DownloadTrans": "Download",
                        "EarnedHeaderTrans": "Earned",
                        "RedeemedHeaderTrans": "Redeemed",
                        "AddInvoiceHeaderText": "Add Invoice",
                        "InvoicePicTrans": "Invoice Photo or File",
                        "InvoiceNumTrans": "Invoice Number",
                        "InvoiceDateTrans": "Invoice Date",
                        "ProductsTrans": "Products",
                        "AddProductsTrans": "Add Products",
                        "EnterNumberPlaceHolder": "Enter number",
                        "EnterAmountPlaceHolder": "Enter amount",
                        "DoneBtnTrans": "Done",
                        "NewItemHeaderTrans": "New Item",
                        "AddbtnTrans": "Add",
                        "SelectedItemTrans": "Selected Item",
                        "PriceTrans": "Price",
                        "QuantityTrans": "Quantity",
                        "SelectPlaceHolder": "Select",
                        "PricePlaceHolder": "Enter price",
                        "QuantityPlaceHolder": "Enter quantity",
                        "TotAmtPlaceHolder": "Enter total amount",
                        "SearchProductPlaceHolder": "Search Product",
                        "AddCouponHeaderTrans": "Add Coupon",
                        "AddedCodesTrans": "Added Codes",
                        "CouponCodeTrans": "Coupon Code",
                        "ClaimedHeaderTrans": "Claimed",
                        "UnClaimedHeaderTrans": "Unclaimed",
                        "ClaimedInvoiceTrans": "Claimed Invoices",
                        "ClaimedCouponTrans": "Claimed Coupons",
                        "ApplyFiltersTrans": "Apply Filters",
                        "TotalTrans": "Total",
                        "InvalidPhTrans": "Invalid mobile number",
                        "InvalidNameTrans": "Invalid name",
                        "EnterCodeTrans": "Enter Code",
                        "PointsStatementHeaderTrans": "Points Statement",
                        "PointsStatementLinkTrans": "View Points Statement",
                        "HighestTargetTrans": "Highest Target",
                        "DaysToGoTrans": "Days to go",
                        "RemainingTrans": "Remaining",
                        "DaysLeftTrans": "Days Left",
                        "GoalSelectedTrans": "Goal Selected",
                        "GoalAchievementTrans": "Goal Achievement",
                        "YourTargetTrans": "Your Target",
                        "TotalAchievedTrans": "Total Achieved",
                        "MinQualifierTrans": "Minimum Qualifier",
                        "RewardsPointsTrans": "Reward Points",
                        "GoalTarget": "Goal Target",
                        "LastDateGoalSelectionTrans": "Last date for goal selection",
                        "SelectedGoalTrans": "Selected Goal",
                        "ChangeTrans": "Change",
                        "SelectGoalBelowOptionTrans": "Select your goal from the options below",
                        "SelectBtnTrans": "Select",
                        "CancelBtnTrans": "Cancel",
                        "Quiz": "Quiz",
                        "Game": "Game",
                        "AnswerWinTrans": "Answer and Win",
                        "FirstDemoTrans": "Take part in our latest promotion, reach your target and earn extra reward points.",
                        "LevelTrans": "Level",
                        "CongratsText": "Congratulations!",
                        "WowText": "Wow! You have won",
                        "RewardsPointsEarned": "Reward Points Earned",
                        "UserTrans": "User",
                        "NoOffLineCached": "No offline data is available for this page",
                        "OfflineInvoiceCoupon": "You are offline. Your coupons have been saved and will be submitted when you are back online.",
                        "NoOffLineCachedCoupon": "This information is not available offline. Please connect to the internet.",
                        "AddOneCouponCode": "Please add at least one coupon code",
                        "DuplicateCouponCode": "This coupon code has already been added",
                        "MaxEightCouponClaim": "You can claim up to 8 coupons at a time",
                        "OfflineInvoiceCouponAddSubmit": "You are offline. Your claim will be submitted when you are back online.",
                        "SomethingWentWrong": "Something went wrong. Please try again.",
                        "SecurityQuestionSuccess": "Security question updated successfully",
                        "PasswordChangedSuccess": "Password changed successfully",
                        "PasswordInValid": "The password could not be changed. Please check your passwords and try again.",
                        "ClaimSubmissionFailed": "Claim submission failed for ",
                        "Claims": " claim(s)",
                        "ClaimSuccessful": "Claim submitted successfully",
                        "UnableTakePic": "Camera permission is required to scan coupons",
                        "CouponAlreadyScanned": "This coupon has already been scanned",
                        "AllFielsMandatory": "All fields are mandatory",
                        "ClaimResolveSuccess": "Claim resolved successfully",
                        "ClaimResolvesFailed": "The claim could not be resolved. Please try again.",
                        "AboutUsPageTitle": "Account Activation",
                        "EditForm": "Edit Form",
                        "Activate": "Activate",
                        "ConfirmPassword": "Confirm Password",
                        "SetSecurityQuestion": "Set Security Question",
                        "SelectASecurityQuestion": "Select a Security Question",
                        "SecurityAnswer": "Security Answer",
                        "PleaseAccept": "Please accept the ",
                        "TermsAndConditions": "Terms and Conditions",
                        "Notification Preferrence": "Notification Preference",
                        "ActivationCode": "Activation Code",
                        "ActivationInfo": "Please enter the activation code you received to activate your account",
                        "SetPassword": "Set Password",
                        "YesBtnTrans": "Yes",
                        "ProfileEdit": "Edit Profile",
                        "TextInvoiceNo": "Invoice No.",
                        "SearchBySaledID": "Search by Sale ID",
                        "SearchByInvoiceNo": "Search by Invoice No.",
                        "SearchByCouponCode": "Search by Coupon Code",
                        "SearchTerm": "Search Term",
                        "TextStatus": "Status",
                        "TextUsed": "Used",
                        "TextFailed": "Failed",
                        "TextInvalid": "Invalid",
                        "TextNotYetActive": "Not Yet Active",
                        "TextCouponInactive": "Coupon Inactive",
                        "TextCouponExpired": "Coupon Expired",
                        "TextCouponAlreadyRedeemed": "Coupon Already Redeemed",
                        "TextSearchByProductId": "Search by Product ID",
                        "TextSearchBySKUs": "Search by SKUs",
                        "TextDateOfClaim": "Date of Claim",
                        "TextMonthOfSale": "Month of Sale",
                        "TextMonthOfClaim": "Month of Claim",
                        "TextBtnApply": "Apply",
                        "TextBtnClearAll": "Clear All",
                        "TextBtnSubmitted": "Submitted",
                        "TextBtnChallenged": "Challenged",
                        "TextBtnApproved": "Approved",
                        "TextBtnRejected": "Rejected",
                        "TextGQManager": "Goal Quest Manager",
                        "LastDatePromotionTrans": "Last date of promotion",
                        "TextParticipantSelectedGoal": "Participant Selected Goal",
                        "TextTeamPerformance": "Team Performance",
                        "TextDownloadReport": "Download Report",
                        "TextByGoal": "By Goal",
                        "TextByTeam": "By Team",
                        "TextMyTeamsInvoice": "My Team's Invoices",
                        "TextAll": "All",
                        "TextClaimedBy": "Claimed By",
                        "TextPleaseWait": "Please wait...",
                        "TextThresholdBasedPromotion": "Threshold Based Promotion",
                        "TextPointsEarned": "Points Earned",
                        "TextSelectProduct": "Select Product",
                        "TextPointsStructure": "Tap the icon to view the points structure",
                        "TextDescription": "Description",
                        "TextFilter": "Filter",
                        "TextFromDate": "From Date",
                        "TextToDate": "To Date",
                        "TextPromotionName": "Promotion Name",
                        "TextRedeem": "Redeem",
                        "TextOriginalClaimedBy": "Originally Claimed By",
                        "TextChallengedBy": "Challenged By",
                        "TextReasonForChallenge": "Reason for Challenge",
                        "TextSelectWinner": "Select Winner",
                        "TextBtnUpdate": "Update",
                        "TextChangePassword": "Change Password",
                        "TextCurrentPassword": "Current Password",
                        "TextNewPassword": "New Password",
                        "TextSelfRegistration": "Self Registration",
                        "TextFingerprintLogin": "Fingerprint Login",
                        "PrivacyPolicyTrans": "Privacy Policy",
                        "TermsofUseTrans": "Terms of Use",
                        "ActivationCodeTrans": "Have an activation code? (for first-time login users)",
                        "RedeemBtnsTrans": "Redeem",
                        "ChooseDealerandProduct": "Choose Dealer and Product",
                        "State": "State",
                        "Dealer": "Dealer",
                        "Product": "Product",
                        "Profile": "Profile",
                        "Thickness": "Thickness",
                        "SelectState": "Select State",
                        "SelectDealer": "Select Dealer",
                        "SelectProduct": "Select Product",
                        "SelectProfile": "Select Profile",
                        "SelectThickness": "Select Thickness"
                    },
                    {
                        "CultureName": "fr-FR",
                        "MissedGoalText": "Vous n'avez pas atteint votre objectif cette fois-ci. Continuez !",
                        "GoalText": "Objectif ",
                        "NoRewardsFound": "Aucune récompense trouvée",
                        "NoGoalSelectedTrans": "Veuillez sélectionner un objectif",
                        "YouEarnedText": "Vous avez gagné",
                        "pointsText": "points",
                        "CongratulationText": "Félicitations !",
                        "InvaliduserName": "Nom d'utilisateur invalide",
                        "InvalidEmailId": "Adresse e-mail invalide",
                        "PwdMandatory": "Le mot de passe est obligatoire",
                        "userMandatory": "Le nom d'utilisateur est obligatoire",
                        "EmailMandatory": "L'adresse e-mail est obligatoire",
                        "ValidEmailToast": "Veuillez saisir une adresse e-mail valide",
                        "PreviousLoginToast": "Vous êtes hors ligne. Veuillez vous connecter avec le dernier compte utilisé sur cet appareil.",
                        "ProfileUpdateSuccessText": "Profil mis à jour avec succès",
                        "profileFailedText": "La mise à jour du profil a échoué. Veuillez réessayer.",
                        "ProfileNamePhNoCheck": "Veuillez saisir votre nom et votre numéro de mobile",
                        "Maximum2MBCheck": "Le fichier ne doit pas dépasser 2 Mo",
                        "MandatoryText": " est obligatoire",
                        "FileExceedCheckTrans": "Vous avez atteint le nombre maximal de fichiers pour cette déclaration",
                        "UnabletostorefilesTrans": "Impossible d'enregistrer les fichiers. Veuillez autoriser l'accès aux photos et aux médias.",
                        "FileSupportCheckTrans": "L'envoi de fichiers n'est pas pris en charge pour cette déclaration",
                        "DuplicateFileCheckTrnas": "Ce fichier a déjà été ajouté",
                        "FileTypeCheckTrans": "Ce type de fichier n'est pas pris en charge",
                        "FileUploadExceedCheckTrans": "Le fichier dépasse la taille maximale autorisée",
                        "AchievoInvoicesTrans": "AchievoInvoices/",
                        "OfflineDataSyncForInvoice": "Vos factures hors ligne sont en cours d'envoi",
                        "InvoiceNoCheck": "Veuillez saisir le numéro de facture",
                        "InvoiceDateCheck": "Veuillez sélectionner la date de facture",
                        "FileUploadMandatoryCheck": "Veuillez joindre au moins un fichier de facture",
                        "ProductMandatoryCheck": "Veuillez ajouter au moins un produit",
                        "NoCameraText": "Aucun appareil photo n'est disponible sur cet appareil",
                        "UnableTakePicText": "Impossible de prendre une photo",
                        "FileUploadConfigText": "L'envoi de fichiers n'est pas configuré pour cette déclaration",
                        "CachecTrans": "Aucune donnée hors ligne disponible. Veuillez vous connecter à Internet.",
                        "QtyText": "Quantité",
                        "valueText": "Valeur",
                        "InvoiceNumberCheckTrans": "Veuillez saisir un numéro de facture valide",
                        "StorageErrorTrans": "Impossible d'enregistrer la facture sur cet appareil",
                        "OfflineDataToastForCurrentOrgCode": "Vous êtes hors ligne. Veuillez vous connecter à Internet pour envoyer cette facture.",
                        "OfflineDataToastForAcvo2OrgCode": "Vous êtes hors ligne. L'envoi hors ligne n'est possible qu'avec le code d'organisation ",
                        "DuplicateInvoiceNoSubmissionText": "Une facture portant ce numéro a déjà été envoyée",
                        "FileUploadFailesTrans": "L'envoi du fichier a échoué. Veuillez réessayer.",
                        "InvocieSubmissionFailedTrans": "L'envoi de la facture a échoué. Veuillez réessayer.",
                        "InvoiceSaleLineItemCheck": "Veuillez vérifier les lignes de produits de votre facture",
                        "SomethigWentWrongTrans": "Une erreur s'est produite. Veuillez réessayer plus tard.",
                        "InvoiceSubmissionSuccessToast": "Facture envoyée avec succès : ",
                        "InvoiceSubmissionToast": "Envoi de votre facture...",
                        "NoRecordTrans": "Aucun enregistrement trouvé",
                        "SettingsMenuTrans": "Paramètres",
                        "InternetTrans": "Veuillez vérifier votre connexion Internet",
                        "LeagueTypeTrans": "Type de ligue",
                        "PageLoadingTrans": "Chargement...",
                        "AchievoTrans": "Achievo",
                        "HomePageTrans": "Accueil",
                        "ReedembalePoints": "Points échangeables",
                        "AchievoPopupTrans": "Gagnez des points à chaque vente : scannez des coupons, envoyez des factures et participez aux promotions.",
                        "HomePopupTrans": "Votre page d'accueil affiche en un coup d'œil vos points, vos promotions et les dernières actualités.",
                        "RedeemPopupTrans": "Voici les points que vous pouvez échanger dès maintenant contre des récompenses.",
                        "BiometricTrans": "Autoriser la connexion par empreinte digitale",
                        "BiometricTrans1": "Utilisez votre empreinte digitale pour accéder à votre compte",
                        "BiometricTrans2": "Utiliser l'empreinte digitale",
                        "BiometricTrans3": "Utiliser le mot de passe",
                        "BackbtnTrans": "Retour",
                        "TryAgainTrans": "Réessayer",
                        "InternetConnectTrans": "Vous êtes de nouveau en ligne",
                        "InternetDisconnectTrans": "Pas de connexion Internet",
                        "OrganisationCodeTrans": "Code d'organisation",
                        "btnOrgSubmitTrans": "Continuer",
                        "UserNameTrans": "Nom d'utilisateur",
                        "btnOTPTrans": "Se connecter avec un code OTP",
                        "PasswordTextTrans": "Mot de passe",
                        "btnSubmitTrans": "Connexion",
                        "ForgotPasswordTextTrans": "Mot de passe oublié",
                        "ResetHereTextTrans": "Réinitialiser ici",
                        "ActivationTextTrans": "Nouvel utilisateur ? Activez votre compte pour commencer.",
                        "BtnActivateTrans": "Activer le compte",
                        "EnrollTextTrans": "Voulez-vous vous inscrire au programme ? (Nouveaux utilisateurs)",
                        "btnSelfRegisterTrans": "S'inscrire",
                        "SubmitTrans": "Envoyer",
                        "PlaceholderTrans": "Saisissez votre nom d'utilisateur",
                        "DescriptionLinkTrans": "Saisissez votre nom d'utilisateur et nous vous enverrons un lien pour réinitialiser votre mot de passe.",
                        "headerText_1Trans": "Vérification",
                        "headerText_2Trans": "Activation par SMS",
                        "infoText_1Trans": "Veuillez saisir le code de vérification (OTP) que nous avons envoyé par SMS au",
                        "infoText_2Trans": "Veuillez saisir le code d'activation (OTP) que nous avons envoyé par SMS / e-mail",
                        "BtnReSendOTPTrans": "Renvoyer le code OTP",
                        "MobileNumberTrans": "Numéro de mobile",
                        "EmailTrans": "E-mail",
                        "OTPDescription": "Utiliser un code OTP comme code de vérification",
                        "UserIDTrans": "Identifiant",
                        "YourBalancePoints": "Votre solde de points",
                        "Home": "Accueil",
                        "Contest": "Concours",
                        "Reward": "Récompense",
                        "Training": "Formation",
                        "EligibleProducts": "Produits éligibles",
                        "NoOfDays": "Nombre de jours",
                        "TargetQ": "Quantité cible",
                        "AchievedQ": "Quantité atteinte",
                        "logoutTrans": "Déconnexion",
                        "Target": "Cible",
                        "Achieved": "Atteint",
                        "Win": "Gagnez",
                        "ViewAll": "Tout voir",
                        "News": "Actualités",
                        "Article": "Article",
                        "RedeemNow": "Échanger maintenant",
                        "RewardDescription": "Utilisez vos points pour choisir parmi un large choix de récompenses.",
                        "CheckOutLabelHeader": "Découvrez nos récompenses",
                        "ViewArticleContent": "Lire la suite",
                        "HomeUploadInvoice": "Envoyer une facture",
                        "HomeScanBtn": "Scanner le code",
                        "HomeAllInvoice": "Toutes les factures",
                        "HomeExistFile": "Fichiers existants",
                        "InvoiceTrans": "Facture",
                        "TransactionTrans": "Transactions",
                        "YourNameTrans": "Votre nom",
                        "SaveTrans": "Enregistrer",
                        "ProfileEditHeaderTrans": "Modifier le profil",
                        "NotificationHeaderTrans": "Notifications",
                        "CouponTrans": "Coupon",
                        "SalesTrans": "Ventes",
                        "QtyTrans": "Qté",
                        "CostTrans": "Coût",
                        "TotalAmountTrans": "Montant total",
                        "DownloadTrans": "Télécharger",
                        "EarnedHeaderTrans": "Gagnés",
                        "RedeemedHeaderTrans": "Échangés",
                        "AddInvoiceHeaderText": "Ajouter une facture",
                        "InvoicePicTrans": "Photo ou fichier de la facture",
                        "InvoiceNumTrans": "Numéro de facture",
                        "InvoiceDateTrans": "Date de facture",
                        "ProductsTrans": "Produits",
                        "AddProductsTrans": "Ajouter des produits",
                        "EnterNumberPlaceHolder": "Saisissez le numéro",
                        "EnterAmountPlaceHolder": "Saisissez le montant",
                        "DoneBtnTrans": "Terminé",
                        "NewItemHeaderTrans": "Nouvel article",
                        "AddbtnTrans": "Ajouter",
                        "SelectedItemTrans": "Article sélectionné",
                        "PriceTrans": "Prix",
                        "QuantityTrans": "Quantité",
                        "SelectPlaceHolder": "Sélectionner",
                        "PricePlaceHolder": "Saisissez le prix",
                        "QuantityPlaceHolder": "Saisissez la quantité",
                        "TotAmtPlaceHolder": "Saisissez le montant total",
                        "SearchProductPlaceHolder": "Rechercher un produit",
                        "AddCouponHeaderTrans": "Ajouter un coupon",
                        "AddedCodesTrans": "Codes ajoutés",
                        "CouponCodeTrans": "Code du coupon",
                        "ClaimedHeaderTrans": "Déclarées",
                        "UnClaimedHeaderTrans": "Non déclarées",
                        "ClaimedInvoiceTrans": "Factures déclarées",
                        "ClaimedCouponTrans": "Coupons déclarés",
                        "ApplyFiltersTrans": "Appliquer les filtres",
                        "TotalTrans": "Total",
                        "InvalidPhTrans": "Numéro de mobile invalide",
                        "InvalidNameTrans": "Nom invalide",
                        "EnterCodeTrans": "Saisir le code",
                        "PointsStatementHeaderTrans": "Relevé de points",
                        "PointsStatementLinkTrans": "Voir le relevé de points",
                        "HighestTargetTrans": "Cible la plus élevée",
                        "DaysToGoTrans": "Jours restants",
                        "RemainingTrans": "Restant",
                        "DaysLeftTrans": "Jours restants",
                        "GoalSelectedTrans": "Objectif sélectionné",
                        "GoalAchievementTrans": "Réalisation de l'objectif",
                        "YourTargetTrans": "Votre cible",
                        "TotalAchievedTrans": "Total atteint",
                        "MinQualifierTrans": "Seuil minimum de qualification",
                        "RewardsPointsTrans": "Points de récompense",
                        "GoalTarget": "Cible de l'objectif",
                        "LastDateGoalSelectionTrans": "Date limite de sélection de l'objectif",
                        "SelectedGoalTrans": "Objectif sélectionné",
                        "ChangeTrans": "Modifier",
                        "SelectGoalBelowOptionTrans": "Sélectionnez votre objectif parmi les options ci-dessous",
                        "SelectBtnTrans": "Sélectionner",
                        "CancelBtnTrans": "Annuler",
                        "Quiz": "Quiz",
                        "Game": "Jeu",
                        "AnswerWinTrans": "Répondez et gagnez",
                        "FirstDemoTrans": "Participez à notre dernière promotion, atteignez votre cible et gagnez des points de récompense supplémentaires.",
                        "LevelTrans": "Niveau",
                        "CongratsText": "Félicitations !",
                        "WowText": "Bravo ! Vous avez gagné",
                        "RewardsPointsEarned": "Points de récompense gagnés",
                        "UserTrans": "Utilisateur",
                        "NoOffLineCached": "Aucune donnée hors ligne n'est disponible pour cette page",
                        "OfflineInvoiceCoupon": "Vous êtes hors ligne. Vos coupons ont été enregistrés et seront envoyés dès votre retour en ligne.",
                        "NoOffLineCachedCoupon": "Ces informations ne sont pas disponibles hors ligne. Veuillez vous connecter à Internet.",
                        "AddOneCouponCode": "Veuillez ajouter au moins un code de coupon",
                        "DuplicateCouponCode": "Ce code de coupon a déjà été ajouté",
                        "MaxEightCouponClaim": "Vous pouvez déclarer jusqu'à 8 coupons à la fois",
                        "OfflineInvoiceCouponAddSubmit": "Vous êtes hors ligne. Votre déclaration sera envoyée dès votre retour en ligne.",
                        "SomethingWentWrong": "Une erreur s'est produite. Veuillez réessayer.",
                        "SecurityQuestionSuccess": "Question de sécurité mise à jour avec succès",
                        "PasswordChangedSuccess": "Mot de passe modifié avec succès",
                        "PasswordInValid": "Le mot de passe n'a pas pu être modifié. Veuillez vérifier vos mots de passe et réessayer.",
                        "ClaimSubmissionFailed": "Échec de l'envoi pour ",
                        "Claims": " déclaration(s)",
                        "ClaimSuccessful": "Déclaration envoyée avec succès",
                        "UnableTakePic": "L'accès à l'appareil photo est nécessaire pour scanner les coupons",
                        "CouponAlreadyScanned": "Ce coupon a déjà été scanné",
                        "AllFielsMandatory": "Tous les champs sont obligatoires",
                        "ClaimResolveSuccess": "Déclaration résolue avec succès",
                        "ClaimResolvesFailed": "La déclaration n'a pas pu être résolue. Veuillez réessayer.",
                        "AboutUsPageTitle": "Activation du compte",
                        "EditForm": "Modifier le formulaire",
                        "Activate": "Activer",
                        "ConfirmPassword": "Confirmer le mot de passe",
                        "SetSecurityQuestion": "Définir la question de sécurité",
                        "SelectASecurityQuestion": "Sélectionnez une question de sécurité",
                        "SecurityAnswer": "Réponse de sécurité",
                        "PleaseAccept": "Veuillez accepter les ",
                        "TermsAndConditions": "conditions générales",
                        "Notification Preferrence": "Préférences de notification",
                        "ActivationCode": "Code d'activation",
                        "ActivationInfo": "Veuillez saisir le code d'activation reçu pour activer votre compte",
                        "SetPassword": "Définir le mot de passe",
                        "YesBtnTrans": "Oui",
                        "ProfileEdit": "Modifier le profil",
                        "TextInvoiceNo": "N° de facture",
                        "SearchBySaledID": "Rechercher par identifiant de vente",
                        "SearchByInvoiceNo": "Rechercher par n° de facture",
                        "SearchByCouponCode": "Rechercher par code de coupon",
                        "SearchTerm": "Terme de recherche",
                        "TextStatus": "Statut",
                        "TextUsed": "Utilisé",
                        "TextFailed": "Échoué",
                        "TextInvalid": "Invalide",
                        "TextNotYetActive": "Pas encore actif",
                        "TextCouponInactive": "Coupon inactif",
                        "TextCouponExpired": "Coupon expiré",
                        "TextCouponAlreadyRedeemed": "Coupon déjà utilisé",
                        "TextSearchByProductId": "Rechercher par identifiant de produit",
                        "TextSearchBySKUs": "Rechercher par références (SKU)",
                        "TextDateOfClaim": "Date de déclaration",
                        "TextMonthOfSale": "Mois de vente",
                        "TextMonthOfClaim": "Mois de déclaration",
                        "TextBtnApply": "Appliquer",
                        "TextBtnClearAll": "Tout effacer",
                        "TextBtnSubmitted": "Envoyée",
                        "TextBtnChallenged": "Contestée",
                        "TextBtnApproved": "Approuvée",
                        "TextBtnRejected": "Rejetée",
                        "TextGQManager": "Goal Quest - Vue responsable",
                        "LastDatePromotionTrans": "Date de fin de la promotion",
                        "TextParticipantSelectedGoal": "Objectif choisi par le participant",
                        "TextTeamPerformance": "Performance de l'équipe",
                        "TextDownloadReport": "Télécharger le rapport",
                        "TextByGoal": "Par objectif",
                        "TextByTeam": "Par équipe",
                        "TextMyTeamsInvoice": "Factures de mon équipe",
                        "TextAll": "Toutes",
                        "TextClaimedBy": "Déclarée par",
                        "TextPleaseWait": "Veuillez patienter...",
                        "TextThresholdBasedPromotion": "Promotion à paliers",
                        "TextPointsEarned": "Points gagnés",
                        "TextSelectProduct": "Sélectionner un produit",
                        "TextPointsStructure": "Touchez l'icône pour voir le barème des points",
                        "TextDescription": "Description",
                        "TextFilter": "Filtrer",
                        "TextFromDate": "Date de début",
                        "TextToDate": "Date de fin",
                        "TextPromotionName": "Nom de la promotion",
                        "TextRedeem": "Échanger",
                        "TextOriginalClaimedBy": "Déclarée initialement par",
                        "TextChallengedBy": "Contestée par",
                        "TextReasonForChallenge": "Motif de la contestation",
                        "TextSelectWinner": "Choisir le gagnant",
                        "TextBtnUpdate": "Mettre à jour",
                        "TextChangePassword": "Changer le mot de passe",
                        "TextCurrentPassword": "Mot de passe actuel",
                        "TextNewPassword": "Nouveau mot de passe",
                        "TextSelfRegistration": "Inscription",
                        "TextFingerprintLogin": "Connexion par empreinte digitale",
                        "PrivacyPolicyTrans": "Politique de confidentialité",
                        "TermsofUseTrans": "Conditions d'utilisation",
                        "ActivationCodeTrans": "Vous avez un code d'activation ? (première connexion)",
                        "RedeemBtnsTrans": "Échanger",
                        "ChooseDealerandProduct": "Choisir le revendeur et le produit",
                        "State": "Région",
                        "Dealer": "Revendeur",
                        "Product": "Produit",
                        "Profile": "Profilé",
                        "Thickness": "Épaisseur",
                        "SelectState": "Sélectionner la région",
                        "SelectDealer": "Sélectionner le revendeur",
                        "SelectProduct": "Sélectionner le produit",
                        "SelectProfile": "Sélectionner le profilé",
                        "SelectThickness": "Sélectionner l'épaisseur"
                    },
                    {
                        "CultureName": "hi-IN",
                        "MissedGoalText": "इस बार आप अपना लक्ष्य हासिल नहीं कर पाए। प्रयास जारी रखें!",
                        "GoalText": "लक्ष्य ",
                        "NoRewardsFound": "कोई पुरस्कार नहीं मिला",
                        "NoGoalSelectedTrans": "कृपया एक लक्ष्य चुनें",
                        "YouEarnedText": "आपने अर्जित किए",
                        "pointsText": "अंक",
                        "CongratulationText": "बधाई हो!",
                        "InvaliduserName": "अमान्य उपयोगकर्ता नाम",
                        "InvalidEmailId": "अमान्य ईमेल पता",
                        "PwdMandatory": "पासवर्ड आवश्यक है",
                        "userMandatory": "उपयोगकर्ता नाम आवश्यक है",
                        "EmailMandatory": "ईमेल पता आवश्यक है",
                        "ValidEmailToast": "कृपया एक मान्य ईमेल पता दर्ज करें",
                        "PreviousLoginToast": "आप ऑफ़लाइन हैं। कृपया इस डिवाइस पर पिछली बार उपयोग किए गए खाते से लॉग इन करें।",
                        "ProfileUpdateSuccessText": "प्रोफ़ाइल सफलतापूर्वक अपडेट की गई",
                        "profileFailedText": "प्रोफ़ाइल अपडेट विफल रहा। कृपया पुनः प्रयास करें।",
                        "ProfileNamePhNoCheck": "कृपया अपना नाम और मोबाइल नंबर दर्ज करें",
                        "Maximum2MBCheck": "फ़ाइल 2 MB से बड़ी नहीं होनी चाहिए",
                        "MandatoryText": " अनिवार्य है",
                        "FileExceedCheckTrans": "आप इस दावे के लिए फ़ाइलों की अधिकतम संख्या तक पहुँच गए हैं",
                        "UnabletostorefilesTrans": "फ़ाइलें सहेजी नहीं जा सकीं। कृपया फ़ोटो और मीडिया तक पहुँच की अनुमति दें।",
                        "FileSupportCheckTrans": "इस दावे के लिए फ़ाइल अपलोड समर्थित नहीं है",
                        "DuplicateFileCheckTrnas": "यह फ़ाइल पहले ही जोड़ी जा चुकी है",
                        "FileTypeCheckTrans": "यह फ़ाइल प्रकार समर्थित नहीं है",
                        "FileUploadExceedCheckTrans": "फ़ाइल अनुमत अधिकतम आकार से बड़ी है",
                        "AchievoInvoicesTrans": "AchievoInvoices/",
                        "OfflineDataSyncForInvoice": "आपके ऑफ़लाइन चालान जमा किए जा रहे हैं",
                        "InvoiceNoCheck": "कृपया चालान संख्या दर्ज करें",
                        "InvoiceDateCheck": "कृपया चालान की तारीख चुनें",
                        "FileUploadMandatoryCheck": "कृपया कम से कम एक चालान फ़ाइल अपलोड करें",
                        "ProductMandatoryCheck": "कृपया कम से कम एक उत्पाद जोड़ें",
                        "NoCameraText": "इस डिवाइस पर कोई कैमरा उपलब्ध नहीं है",
                        "UnableTakePicText": "फ़ोटो नहीं ली जा सकी",
                        "FileUploadConfigText": "इस दावे के लिए फ़ाइल अपलोड कॉन्फ़िगर नहीं है",
                        "CachecTrans": "कोई ऑफ़लाइन डेटा उपलब्ध नहीं है। कृपया इंटरनेट से कनेक्ट करें।",
                        "QtyText": "मात्रा",
                        "valueText": "मूल्य",
                        "InvoiceNumberCheckTrans": "कृपया एक मान्य चालान संख्या दर्ज करें",
                        "StorageErrorTrans": "इस डिवाइस पर चालान सहेजा नहीं जा सका",
                        "OfflineDataToastForCurrentOrgCode": "आप ऑफ़लाइन हैं। यह चालान जमा करने के लिए कृपया इंटरनेट से कनेक्ट करें।",
                        "OfflineDataToastForAcvo2OrgCode": "आप ऑफ़लाइन हैं। ऑफ़लाइन सबमिशन केवल इस संगठन कोड के लिए उपलब्ध है: ",
                        "DuplicateInvoiceNoSubmissionText": "इस संख्या वाला चालान पहले ही जमा किया जा चुका है",
                        "FileUploadFailesTrans": "फ़ाइल अपलोड विफल रहा। कृपया पुनः प्रयास करें।",
                        "InvocieSubmissionFailedTrans": "चालान जमा करना विफल रहा। कृपया पुनः प्रयास करें।",
                        "InvoiceSaleLineItemCheck": "कृपया अपने चालान की उत्पाद पंक्तियाँ जाँचें",
                        "SomethigWentWrongTrans": "कुछ गलत हो गया। कृपया बाद में पुनः प्रयास करें।",
                        "InvoiceSubmissionSuccessToast": "चालान सफलतापूर्वक जमा किया गया: ",
                        "InvoiceSubmissionToast": "आपका चालान भेजा जा रहा है...",
                        "NoRecordTrans": "कोई रिकॉर्ड नहीं मिला",
                        "SettingsMenuTrans": "सेटिंग्स",
                        "InternetTrans": "कृपया अपना इंटरनेट कनेक्शन जाँचें",
                        "LeagueTypeTrans": "लीग प्रकार",
                        "PageLoadingTrans": "लोड हो रहा है...",
                        "AchievoTrans": "Achievo",
                        "HomePageTrans": "होम",
                        "ReedembalePoints": "रिडीम करने योग्य अंक",
                        "AchievoPopupTrans": "हर बिक्री पर अंक अर्जित करें: कूपन स्कैन करें, चालान अपलोड करें और प्रमोशन में भाग लें।",
                        "HomePopupTrans": "आपका होम पेज एक नज़र में आपके अंक, प्रमोशन और ताज़ा समाचार दिखाता है।",
                        "RedeemPopupTrans": "ये वे अंक हैं जिन्हें आप अभी पुरस्कारों के लिए रिडीम कर सकते हैं।",
                        "BiometricTrans": "फ़िंगरप्रिंट लॉगिन की अनुमति दें",
                        "BiometricTrans1": "अपने खाते तक पहुँचने के लिए फ़िंगरप्रिंट का उपयोग करें",
                        "BiometricTrans2": "फ़िंगरप्रिंट का उपयोग करें",
                        "BiometricTrans3": "पासवर्ड का उपयोग करें",
                        "BackbtnTrans": "वापस",
                        "TryAgainTrans": "पुनः प्रयास करें",
                        "InternetConnectTrans": "आप फिर से ऑनलाइन हैं",
                        "InternetDisconnectTrans": "इंटरनेट कनेक्शन नहीं है",
                        "OrganisationCodeTrans": "संगठन कोड",
                        "btnOrgSubmitTrans": "जारी रखें",
                        "UserNameTrans": "उपयोगकर्ता नाम",
                        "btnOTPTrans": "OTP से लॉगिन करें",
                        "PasswordTextTrans": "पासवर्ड",
                        "btnSubmitTrans": "लॉगिन",
                        "ForgotPasswordTextTrans": "पासवर्ड भूल गए",
                        "ResetHereTextTrans": "यहाँ रीसेट करें",
                        "ActivationTextTrans": "नए उपयोगकर्ता? शुरू करने के लिए अपना खाता सक्रिय करें।",
                        "BtnActivateTrans": "खाता सक्रिय करें",
                        "EnrollTextTrans": "क्या आप कार्यक्रम में नामांकन करना चाहते हैं? (नए उपयोगकर्ता)",
                        "btnSelfRegisterTrans": "स्वयं पंजीकरण करें",
                        "SubmitTrans": "जमा करें",
                        "PlaceholderTrans": "अपना उपयोगकर्ता नाम दर्ज करें",
                        "DescriptionLinkTrans": "अपना उपयोगकर्ता नाम दर्ज करें, हम आपको पासवर्ड रीसेट करने का लिंक भेजेंगे।",
                        "headerText_1Trans": "सत्यापन",
                        "headerText_2Trans": "SMS सक्रियण",
                        "infoText_1Trans": "कृपया वह सत्यापन कोड (OTP) दर्ज करें जो हमने SMS द्वारा इस नंबर पर भेजा है:",
                        "infoText_2Trans": "कृपया SMS / ईमेल द्वारा भेजा गया सक्रियण कोड (OTP) दर्ज करें",
                        "BtnReSendOTPTrans": "OTP दोबारा भेजें",
                        "MobileNumberTrans": "मोबाइल नंबर",
                        "EmailTrans": "ईमेल",
                        "OTPDescription": "सत्यापन कोड के रूप में OTP का उपयोग करें",
                        "UserIDTrans": "उपयोगकर्ता आईडी",
                        "YourBalancePoints": "आपके शेष अंक",
                        "Home": "होम",
                        "Contest": "प्रतियोगिताएँ",
                        "Reward": "पुरस्कार",
                        "Training": "प्रशिक्षण",
                        "EligibleProducts": "पात्र उत्पाद",
                        "NoOfDays": "दिनों की संख्या",
                        "TargetQ": "टारगेट मात्रा",
                        "AchievedQ": "प्राप्त मात्रा",
                        "logoutTrans": "लॉग आउट",
                        "Target": "टारगेट",
                        "Achieved": "प्राप्त",
                        "Win": "जीतें",
                        "ViewAll": "सभी देखें",
                        "News": "समाचार",
                        "Article": "लेख",
                        "RedeemNow": "अभी रिडीम करें",
                        "RewardDescription": "अपने अंकों से विभिन्न पुरस्कारों में से चुनें।",
                        "CheckOutLabelHeader": "हमारे पुरस्कार देखें",
                        "ViewArticleContent": "और पढ़ें",
                        "HomeUploadInvoice": "चालान अपलोड करें",
                        "HomeScanBtn": "कोड स्कैन करें",
                        "HomeAllInvoice": "सभी चालान",
                        "HomeExistFile": "मौजूदा फ़ाइलें",
                        "InvoiceTrans": "चालान",
                        "TransactionTrans": "लेन-देन",
                        "YourNameTrans": "आपका नाम",
                        "SaveTrans": "सहेजें",
                        "ProfileEditHeaderTrans": "प्रोफ़ाइल संपादित करें",
                        "NotificationHeaderTrans": "सूचनाएँ",
                        "CouponTrans": "कूपन",
                        "SalesTrans": "बिक्री",
                        "QtyTrans": "मात्रा",
                        "CostTrans": "लागत",
                        "TotalAmountTrans": "कुल राशि",
                        "DownloadTrans": "डाउनलोड करें",
                        "EarnedHeaderTrans": "अर्जित",
                        "RedeemedHeaderTrans": "रिडीम किए गए",
                        "AddInvoiceHeaderText": "चालान जोड़ें",
                        "InvoicePicTrans": "चालान की फ़ोटो या फ़ाइल",
                        "InvoiceNumTrans": "चालान संख्या",
                        "InvoiceDateTrans": "चालान की तारीख",
                        "ProductsTrans": "उत्पाद",
                        "AddProductsTrans": "उत्पाद जोड़ें",
                        "EnterNumberPlaceHolder": "संख्या दर्ज करें",
                        "EnterAmountPlaceHolder": "राशि दर्ज करें",
                        "DoneBtnTrans": "पूर्ण",
                        "NewItemHeaderTrans": "नया आइटम",
                        "AddbtnTrans": "जोड़ें",
                        "SelectedItemTrans": "चयनित आइटम",
                        "PriceTrans": "कीमत",
                        "QuantityTrans": "मात्रा",
                        "SelectPlaceHolder": "चुनें",
                        "PricePlaceHolder": "कीमत दर्ज करें",
                        "QuantityPlaceHolder": "मात्रा दर्ज करें",
                        "TotAmtPlaceHolder": "कुल राशि दर्ज करें",
                        "SearchProductPlaceHolder": "उत्पाद खोजें",
                        "AddCouponHeaderTrans": "कूपन जोड़ें",
                        "AddedCodesTrans": "जोड़े गए कोड",
                        "CouponCodeTrans": "कूपन कोड",
                        "ClaimedHeaderTrans": "दावा किए गए",
                        "UnClaimedHeaderTrans": "दावा न किए गए",
                        "ClaimedInvoiceTrans": "दावा किए गए चालान",
                        "ClaimedCouponTrans": "दावा किए गए कूपन",
                        "ApplyFiltersTrans": "फ़िल्टर लागू करें",
                        "TotalTrans": "कुल",
                        "InvalidPhTrans": "अमान्य मोबाइल नंबर",
                        "InvalidNameTrans": "अमान्य नाम",
                        "EnterCodeTrans": "कोड दर्ज करें",
                        "PointsStatementHeaderTrans": "अंक विवरण",
                        "PointsStatementLinkTrans": "अंक विवरण देखें",
                        "HighestTargetTrans": "उच्चतम टारगेट",
                        "DaysToGoTrans": "दिन शेष",
                        "RemainingTrans": "शेष",
                        "DaysLeftTrans": "बचे हुए दिन",
                        "GoalSelectedTrans": "लक्ष्य चुना गया",
                        "GoalAchievementTrans": "लक्ष्य उपलब्धि",
                        "YourTargetTrans": "आपका टारगेट",
                        "TotalAchievedTrans": "कुल उपलब्धि",
                        "MinQualifierTrans": "न्यूनतम योग्यता",
                        "RewardsPointsTrans": "पुरस्कार अंक",
                        "GoalTarget": "लक्ष्य टारगेट",
                        "LastDateGoalSelectionTrans": "लक्ष्य चयन की अंतिम तिथि",
                        "SelectedGoalTrans": "चयनित लक्ष्य",
                        "ChangeTrans": "बदलें",
                        "SelectGoalBelowOptionTrans": "नीचे दिए गए विकल्पों में से अपना लक्ष्य चुनें",
                        "SelectBtnTrans": "चुनें",
                        "CancelBtnTrans": "रद्द करें",
                        "Quiz": "प्रश्नोत्तरी",
                        "Game": "खेल",
                        "AnswerWinTrans": "जवाब दें और जीतें",
                        "FirstDemoTrans": "हमारे नवीनतम प्रमोशन में भाग लें, अपना टारगेट पूरा करें और अतिरिक्त पुरस्कार अंक अर्जित करें।",
                        "LevelTrans": "स्तर",
                        "CongratsText": "बधाई हो!",
                        "WowText": "वाह! आपने जीता",
                        "RewardsPointsEarned": "अर्जित पुरस्कार अंक",
                        "UserTrans": "उपयोगकर्ता",
                        "NoOffLineCached": "इस पेज के लिए कोई ऑफ़लाइन डेटा उपलब्ध नहीं है",
                        "OfflineInvoiceCoupon": "आप ऑफ़लाइन हैं। आपके कूपन सहेज लिए गए हैं और ऑनलाइन होने पर जमा कर दिए जाएँगे।",
                        "NoOffLineCachedCoupon": "यह जानकारी ऑफ़लाइन उपलब्ध नहीं है। कृपया इंटरनेट से कनेक्ट करें।",
                        "AddOneCouponCode": "कृपया कम से कम एक कूपन कोड जोड़ें",
                        "DuplicateCouponCode": "यह कूपन कोड पहले ही जोड़ा जा चुका है",
                        "MaxEightCouponClaim": "आप एक बार में अधिकतम 8 कूपन का दावा कर सकते हैं",
                        "OfflineInvoiceCouponAddSubmit": "आप ऑफ़लाइन हैं। ऑनलाइन होने पर आपका दावा जमा कर दिया जाएगा।",
                        "SomethingWentWrong": "कुछ गलत हो गया। कृपया पुनः प्रयास करें।",
                        "SecurityQuestionSuccess": "सुरक्षा प्रश्न सफलतापूर्वक अपडेट किया गया",
                        "PasswordChangedSuccess": "पासवर्ड सफलतापूर्वक बदला गया",
                        "PasswordInValid": "पासवर्ड नहीं बदला जा सका। कृपया अपने पासवर्ड जाँचें और पुनः प्रयास करें।",
                        "ClaimSubmissionFailed": "दावा जमा करना विफल रहा: ",
                        "Claims": " दावे",
                        "ClaimSuccessful": "दावा सफलतापूर्वक जमा किया गया",
                        "UnableTakePic": "कूपन स्कैन करने के लिए कैमरा अनुमति आवश्यक है",
                        "CouponAlreadyScanned": "यह कूपन पहले ही स्कैन किया जा चुका है",
                        "AllFielsMandatory": "सभी फ़ील्ड अनिवार्य हैं",
                        "ClaimResolveSuccess": "दावा सफलतापूर्वक हल किया गया",
                        "ClaimResolvesFailed": "दावा हल नहीं हो सका। कृपया पुनः प्रयास करें।",
                        "AboutUsPageTitle": "खाता सक्रियण",
                        "EditForm": "फ़ॉर्म संपादित करें",
                        "Activate": "सक्रिय करें",
                        "ConfirmPassword": "पासवर्ड की पुष्टि करें",
                        "SetSecurityQuestion": "सुरक्षा प्रश्न सेट करें",
                        "SelectASecurityQuestion": "एक सुरक्षा प्रश्न चुनें",
                        "SecurityAnswer": "सुरक्षा उत्तर",
                        "PleaseAccept": "कृपया स्वीकार करें: ",
                        "TermsAndConditions": "नियम और शर्तें",
                        "Notification Preferrence": "सूचना प्राथमिकता",
                        "ActivationCode": "सक्रियण कोड",
                        "ActivationInfo": "अपना खाता सक्रिय करने के लिए प्राप्त सक्रियण कोड दर्ज करें",
                        "SetPassword": "पासवर्ड सेट करें",
                        "YesBtnTrans": "हाँ",
                        "ProfileEdit": "प्रोफ़ाइल संपादित करें",
                        "TextInvoiceNo": "चालान संख्या",
                        "SearchBySaledID": "बिक्री आईडी से खोजें",
                        "SearchByInvoiceNo": "चालान संख्या से खोजें",
                        "SearchByCouponCode": "कूपन कोड से खोजें",
                        "SearchTerm": "खोज शब्द",
                        "TextStatus": "स्थिति",
                        "TextUsed": "उपयोग किया गया",
                        "TextFailed": "विफल",
                        "TextInvalid": "अमान्य",
                        "TextNotYetActive": "अभी सक्रिय नहीं",
                        "TextCouponInactive": "कूपन निष्क्रिय",
                        "TextCouponExpired": "कूपन की अवधि समाप्त",
                        "TextCouponAlreadyRedeemed": "कूपन पहले ही रिडीम किया जा चुका है",
                        "TextSearchByProductId": "उत्पाद आईडी से खोजें",
                        "TextSearchBySKUs": "SKU से खोजें",
                        "TextDateOfClaim": "दावे की तारीख",
                        "TextMonthOfSale": "बिक्री का महीना",
                        "TextMonthOfClaim": "दावे का महीना",
                        "TextBtnApply": "लागू करें",
                        "TextBtnClearAll": "सभी हटाएँ",
                        "TextBtnSubmitted": "जमा किया गया",
                        "TextBtnChallenged": "चुनौती दी गई",
                        "TextBtnApproved": "स्वीकृत",
                        "TextBtnRejected": "अस्वीकृत",
                        "TextGQManager": "गोल क्वेस्ट मैनेजर",
                        "LastDatePromotionTrans": "प्रमोशन की अंतिम तिथि",
                        "TextParticipantSelectedGoal": "प्रतिभागी द्वारा चुना गया लक्ष्य",
                        "TextTeamPerformance": "टीम प्रदर्शन",
                        "TextDownloadReport": "रिपोर्ट डाउनलोड करें",
                        "TextByGoal": "लक्ष्य के अनुसार",
                        "TextByTeam": "टीम के अनुसार",
                        "TextMyTeamsInvoice": "मेरी टीम के चालान",
                        "TextAll": "सभी",
                        "TextClaimedBy": "दावा करने वाला",
                        "TextPleaseWait": "कृपया प्रतीक्षा करें...",
                        "TextThresholdBasedPromotion": "सीमा-आधारित प्रमोशन",
                        "TextPointsEarned": "अर्जित अंक",
                        "TextSelectProduct": "उत्पाद चुनें",
                        "TextPointsStructure": "अंक संरचना देखने के लिए आइकन पर टैप करें",
                        "TextDescription": "विवरण",
                        "TextFilter": "फ़िल्टर",
                        "TextFromDate": "प्रारंभ तिथि",
                        "TextToDate": "अंतिम तिथि",
                        "TextPromotionName": "प्रमोशन का नाम",
                        "TextRedeem": "रिडीम करें",
                        "TextOriginalClaimedBy": "मूल रूप से दावा करने वाला",
                        "TextChallengedBy": "चुनौती देने वाला",
                        "TextReasonForChallenge": "चुनौती का कारण",
                        "TextSelectWinner": "विजेता चुनें",
                        "TextBtnUpdate": "अपडेट करें",
                        "TextChangePassword": "पासवर्ड बदलें",
                        "TextCurrentPassword": "वर्तमान पासवर्ड",
                        "TextNewPassword": "नया पासवर्ड",
                        "TextSelfRegistration": "स्व-पंजीकरण",
                        "TextFingerprintLogin": "फ़िंगरप्रिंट लॉगिन",
                        "PrivacyPolicyTrans": "गोपनीयता नीति",
                        "TermsofUseTrans": "उपयोग की शर्तें",
                        "ActivationCodeTrans": "क्या आपके पास सक्रियण कोड है? (पहली बार लॉगिन करने वाले उपयोगकर्ताओं के लिए)",
                        "RedeemBtnsTrans": "रिडीम करें",
                        "ChooseDealerandProduct": "डीलर और उत्पाद चुनें",
                        "State": "राज्य",
                        "Dealer": "डीलर",
                        "Product": "उत्पाद",
                        "Profile": "प्रोफ़ाइल",
                        "Thickness": "मोटाई",
                        "SelectState": "राज्य चुनें",
                        "SelectDealer": "डीलर चुनें",
                        "SelectProduct": "उत्पाद चुनें",
                        "SelectProfile": "प्रोफ़ाइल चुनें",
                        "SelectThickness": "मोटाई चुनें"
                    }
                ]
                """;

            /// <summary>
            /// Parsed once, while ApiUrl's static fields are initialised, into three Language
            /// objects in JSON order: en-GB, fr-FR and hi-IN. Json.NET matches JSON names to
            /// members ignoring case and skips names with no matching member. Malformed JSON would
            /// throw at initialisation and surface as a TypeInitializationException on every later
            /// use of ApiUrl's static fields. This line must stay above SelectedCultureTrans,
            /// because static initialisers run top to bottom.
            /// </summary>
            public static List<Language> MultiLanguage = JsonConvert.DeserializeObject<List<Language>>(ApiLanguageJson);

            /// <summary>
            /// The texts of the user's culture; starts with the default culture's texts, and pages
            /// set it from Global.userdata.culture (null when that culture has no texts).
            /// </summary>
            public static Language SelectedCultureTrans = MultiLanguage.FirstOrDefault(x => x.CultureName == DefaultCulture);

            // ---- Data shared between pages ----

            public static List<string> couponCodesList = new List<string>();
            /// <summary>
            /// Null until assigned. FetchPoints answers with a PointsSummary, the same type as this
            /// field, so any read before the first fetch has to handle null.
            /// </summary>
            public static PointsSummary pointsData;
        }
    }
}
