/*
 * Holds a flat set of display strings that Newtonsoft.Json fills from a JSON object, one string
 * property per top-level key named in the attributes below. The class has no constructor logic, no
 * defaults and no validation, so a key missing from the input leaves its property null, and
 * callers must handle that. Every property has a public setter, so any code holding the instance
 * can replace a text after loading. Serializing an instance writes each key with the exact
 * spelling and casing given in its attribute, not the casing of the C# name.
 */
using Newtonsoft.Json;

namespace ALNERIO.Achievo.Models
{
    /// <summary>
    /// A plain data holder with only string auto-properties and no methods, so it never builds or
    /// combines text itself. No property is initialised. A freshly constructed instance, or one
    /// deserialized from an empty JSON object {}, therefore has every property null. For example,
    /// reading GoalText from it yields null rather than an empty string.
    /// </summary>
    public class Language
    {
        /// <summary>
        /// The attribute string, not the C# name, is the JSON key read and written for each
        /// property. When reading, Newtonsoft.Json first looks for the key exactly and then falls
        /// back to a match that ignores case, so an input key "missedgoaltext" still binds here.
        /// When writing, the attribute's casing is used as is.
        /// </summary>
        [JsonProperty("MissedGoalText")]
        public string MissedGoalText { get; set; }

        /// <summary>
        /// A JSON null under this key, or no key at all, leaves GoalText null. A number or boolean
        /// under the key is converted to its text form; for example, 5 becomes "5". A nested object
        /// or array under the key makes deserialization throw instead of being skipped.
        /// </summary>
        [JsonProperty("GoalText")]
        public string GoalText { get; set; }
        [JsonProperty("NoRewardsFound")]
        public string NoRewardsFound { get; set; }
        [JsonProperty("NoGoalSelectedTrans")]
        public string NoGoalSelectedTrans { get; set; }
        [JsonProperty("YouEarnedText")]
        public string YouEarnedText { get; set; }
        /// <summary>
        /// This key starts in lower case and is written that way on serialization. An input that
        /// says "PointsText" still binds on read through the case-insensitive fallback. Anything
        /// that compares keys exactly against serialized output must use "pointsText".
        /// </summary>
        [JsonProperty("pointsText")]
        public string pointsText { get; set; }
        /// <summary>
        /// CongratulationText and CongratsText further down are bound to two different keys, so
        /// supplying one never fills the other. A JSON object that carries only one of them leaves
        /// the other null, and nothing in this class copies one into the other.
        /// </summary>
        [JsonProperty("CongratulationText")]
        public string CongratulationText { get; set; }

        /// <summary>
        /// The key spellings here are the contract with the JSON source. Changing the letters in an
        /// attribute stops the value being read from existing input. Changing only the casing still
        /// reads the value, because reading ignores case, but it changes the key that serialization
        /// writes.
        /// </summary>
        [JsonProperty("InvaliduserName")]
        public string InvaliduserName { get; set; }
        [JsonProperty("InvalidEmailId")]
        public string InvalidEmailId { get; set; }
        [JsonProperty("PwdMandatory")]
        public string PwdMandatory { get; set; }
        /// <summary>
        /// Like pointsText, this key begins in lower case. Both the property name and the key keep
        /// that casing, so code and JSON that refer to it must use it as written.
        /// </summary>
        [JsonProperty("userMandatory")]
        public string userMandatory { get; set; }
        [JsonProperty("EmailMandatory")]
        public string EmailMandatory { get; set; }
        [JsonProperty("ValidEmailToast")]
        public string ValidEmailToast { get; set; }
        [JsonProperty("PreviousLoginToast")]
        public string PreviousLoginToast { get; set; }
        [JsonProperty("ProfileUpdateSuccessText")]
        public string ProfileUpdateSuccessText { get; set; }
        [JsonProperty("profileFailedText")]
        public string profileFailedText { get; set; }
        [JsonProperty("ProfileNamePhNoCheck")]
        public string ProfileNamePhNoCheck { get; set; }
        [JsonProperty("Maximum2MBCheck")]
        public string Maximum2MBCheck { get; set; }
        [JsonProperty("MandatoryText")]
        public string MandatoryText { get; set; }
        [JsonProperty("FileExceedCheckTrans")]
        public string FileExceedCheckTrans { get; set; }
        [JsonProperty("UnabletostorefilesTrans")]
        public string UnabletostorefilesTrans { get; set; }
        [JsonProperty("FileSupportCheckTrans")]
        public string FileSupportCheckTrans { get; set; }
        /// <summary>
        /// The key is matched letter for letter, apart from case, so it must appear in the input
        /// exactly as written here. Under Newtonsoft.Json's default settings, unknown keys are
        /// ignored. A source that spells this key differently therefore leaves the property null
        /// without raising any error.
        /// </summary>
        [JsonProperty("DuplicateFileCheckTrnas")]
        public string DuplicateFileCheckTrnas { get; set; }
        [JsonProperty("FileTypeCheckTrans")]
        public string FileTypeCheckTrans { get; set; }
        [JsonProperty("FileUploadExceedCheckTrans")]
        public string FileUploadExceedCheckTrans { get; set; }
        [JsonProperty("AchievoInvoicesTrans")]
        public string AchievoInvoicesTrans { get; set; }
        [JsonProperty("OfflineDataSyncForInvoice")]
        public string OfflineDataSyncForInvoice { get; set; }
        [JsonProperty("InvoiceNoCheck")]
        public string InvoiceNoCheck { get; set; }
        [JsonProperty("InvoiceDateCheck")]
        public string InvoiceDateCheck { get; set; }
        [JsonProperty("FileUploadMandatoryCheck")]
        public string FileUploadMandatoryCheck { get; set; }
        [JsonProperty("ProductMandatoryCheck")]
        public string ProductMandatoryCheck { get; set; }
        [JsonProperty("NoCameraText")]
        public string NoCameraText { get; set; }
        [JsonProperty("UnableTakePicText")]
        public string UnableTakePicText { get; set; }
        [JsonProperty("FileUploadConfigText")]
        public string FileUploadConfigText { get; set; }
        [JsonProperty("CachecTrans")]
        public string CachecTrans { get; set; }
        /// <summary>
        /// QtyText and QtyTrans further down are separate properties bound to separate keys.
        /// Filling one in the JSON leaves the other null, so each must be supplied under its own
        /// key.
        /// </summary>
        [JsonProperty("QtyText")]
        public string QtyText { get; set; }
        [JsonProperty("valueText")]
        public string valueText { get; set; }
        [JsonProperty("InvoiceNumberCheckTrans")]
        public string InvoiceNumberCheckTrans { get; set; }
        [JsonProperty("StorageErrorTrans")]
        public string StorageErrorTrans { get; set; }
        [JsonProperty("OfflineDataToastForCurrentOrgCode")]
        public string OfflineDataToastForCurrentOrgCode { get; set; }
        [JsonProperty("OfflineDataToastForAcvo2OrgCode")]
        public string OfflineDataToastForAcvo2OrgCode { get; set; }
        [JsonProperty("DuplicateInvoiceNoSubmissionText")]
        public string DuplicateInvoiceNoSubmissionText { get; set; }
        [JsonProperty("FileUploadFailesTrans")]
        public string FileUploadFailesTrans { get; set; }
        /// <summary>
        /// As with the other keys, this attribute text is what must appear in the JSON. Renaming
        /// the C# property alone keeps the key unchanged. Editing the attribute alone changes which
        /// input key is read, with no compile-time error if the JSON still uses the old key.
        /// </summary>
        [JsonProperty("InvocieSubmissionFailedTrans")]
        public string InvocieSubmissionFailedTrans { get; set; }
        [JsonProperty("InvoiceSaleLineItemCheck")]
        public string InvoiceSaleLineItemCheck { get; set; }
        /// <summary>
        /// SomethigWentWrongTrans and SomethingWentWrong further down map to two distinct keys. A
        /// value given under one key never reaches the other property.
        /// </summary>
        [JsonProperty("SomethigWentWrongTrans")]
        public string SomethigWentWrongTrans { get; set; }
        [JsonProperty("InvoiceSubmissionSuccessToast")]
        public string InvoiceSubmissionSuccessToast { get; set; }
        [JsonProperty("InvoiceSubmissionToast")]
        public string InvoiceSubmissionToast { get; set; }

        [JsonProperty("NoRecordTrans")]
        public string NoRecordTrans { get; set; }

        /// <summary>
        /// Under Newtonsoft.Json's default null handling, serialization writes every property,
        /// including null ones, as "key": null. An instance loaded from partial JSON therefore
        /// serializes back with every key in this class present, and the missing ones come out as
        /// null.
        /// </summary>
        [JsonProperty("SettingsMenuTrans")]
        public string SettingsMenuTrans { get; set; }
        [JsonProperty("InternetTrans")]
        public string InternetTrans { get; set; }
        [JsonProperty("LeagueTypeTrans")]
        public string LeagueTypeTrans { get; set; }
        [JsonProperty("PageLoadingTrans")]
        public string PageLoadingTrans { get; set; }
        [JsonProperty("AchievoTrans")]
        public string AchievoTrans { get; set; }
        [JsonProperty("HomePageTrans")]
        public string HomePageTrans { get; set; }
        [JsonProperty("ReedembalePoints")]
        public string ReedembalePoints { get; set; }

        [JsonProperty("AchievoPopupTrans")]
        public string AchievoPopupTrans { get; set; }
        [JsonProperty("HomePopupTrans")]
        public string HomePopupTrans { get; set; }
        [JsonProperty("RedeemPopupTrans")]
        public string RedeemPopupTrans { get; set; }
        /// <summary>
        /// Stored as plain text like every other property. Nothing in this class checks the value
        /// against any list, so whatever string the JSON holds, including an empty one, is kept
        /// unchanged.
        /// </summary>
        [JsonProperty("CultureName")]
        public string CultureName { get; set; }

        /// <summary>
        /// The numbered keys BiometricTrans1 to BiometricTrans3 are independent properties, not an
        /// array. Adding another text means adding another property and attribute. A JSON array
        /// under any of these keys would make deserialization throw, because the target is a single
        /// string.
        /// </summary>
        [JsonProperty("BiometricTrans")]
        public string BiometricTrans { get; set; }
        [JsonProperty("BiometricTrans1")]
        public string BiometricTrans1 { get; set; }
        [JsonProperty("BiometricTrans2")]
        public string BiometricTrans2 { get; set; }
        [JsonProperty("BiometricTrans3")]
        public string BiometricTrans3 { get; set; }
        [JsonProperty("BackbtnTrans")]
        public string BackbtnTrans { get; set; }
        [JsonProperty("TryAgainTrans")]
        public string TryAgainTrans { get; set; }
        [JsonProperty("InternetConnectTrans")]
        public string InternetConnectTrans { get; set; }
        [JsonProperty("InternetDisconnectTrans")]
        public string InternetDisconnectTrans { get; set; }
        [JsonProperty("OrganisationCodeTrans")]
        public string OrganisationCodeTrans { get; set; }
        [JsonProperty("btnOrgSubmitTrans")]
        public string btnOrgSubmitTrans { get; set; }
        [JsonProperty("UserNameTrans")]
        public string UserNameTrans { get; set; }
        [JsonProperty("btnOTPTrans")]
        public string btnOTPTrans { get; set; }
        [JsonProperty("PasswordTextTrans")]
        public string PasswordTextTrans { get; set; }
        [JsonProperty("btnSubmitTrans")]
        public string btnSubmitTrans { get; set; }
        [JsonProperty("ForgotPasswordTextTrans")]
        public string ForgotPasswordTextTrans { get; set; }
        [JsonProperty("ResetHereTextTrans")]
        public string ResetHereTextTrans { get; set; }
        [JsonProperty("ActivationTextTrans")]
        public string ActivationTextTrans { get; set; }
        [JsonProperty("BtnActivateTrans")]
        public string BtnActivateTrans { get; set; }
        [JsonProperty("EnrollTextTrans")]
        public string EnrollTextTrans { get; set; }
        [JsonProperty("btnSelfRegisterTrans")]
        public string btnSelfRegisterTrans { get; set; }
        [JsonProperty("SubmitTrans")]
        public string SubmitTrans { get; set; }
        [JsonProperty("PlaceholderTrans")]
        public string PlaceholderTrans { get; set; }
        [JsonProperty("DescriptionLinkTrans")]
        public string DescriptionLinkTrans { get; set; }
        [JsonProperty("headerText_1Trans")]
        public string headerText_1Trans { get; set; }
        [JsonProperty("headerText_2Trans")]
        public string headerText_2Trans { get; set; }
        [JsonProperty("infoText_1Trans")]
        public string infoText_1Trans { get; set; }
        /// <summary>
        /// No property here falls back to another when its key is absent. For example, a null
        /// infoText_2Trans stays null even when infoText_1Trans has a value, and any substitution
        /// has to happen in the code that reads these texts.
        /// </summary>
        [JsonProperty("infoText_2Trans")]
        public string infoText_2Trans { get; set; }
        [JsonProperty("BtnReSendOTPTrans")]
        public string BtnReSendOTPTrans { get; set; }
        [JsonProperty("MobileNumberTrans")]
        public string MobileNumberTrans { get; set; }
        [JsonProperty("EmailTrans")]
        public string EmailTrans { get; set; }
        [JsonProperty("OTPDescription")]
        public string OTPDescription { get; set; }
        [JsonProperty("UserIDTrans")]
        public string UserIDTrans { get; set; }
        [JsonProperty("YourBalancePoints")]
        public string YourBalancePoints { get; set; }
        /// <summary>
        /// Short keys such as Home, Contest and Reward follow the same matching rules as the longer
        /// ones. On read, an input key "home" also binds here through the case-insensitive
        /// fallback, while serialization writes "Home".
        /// </summary>
        [JsonProperty("Home")]
        public string Home { get; set; }
        [JsonProperty("Contest")]
        public string Contest { get; set; }
        [JsonProperty("Reward")]
        public string Reward { get; set; }
        [JsonProperty("Training")]
        public string Training { get; set; }
        [JsonProperty("EligibleProducts")]
        public string EligibleProducts { get; set; }
        [JsonProperty("NoOfDays")]
        public string NoOfDays { get; set; }
        [JsonProperty("TargetQ")]
        public string TargetQ { get; set; }
        [JsonProperty("AchievedQ")]
        public string AchievedQ { get; set; }
        /// <summary>
        /// This key and property begin in lower case, unlike most of their neighbours. Reading
        /// accepts any casing of the key, but serialization writes exactly "logoutTrans".
        /// </summary>
        [JsonProperty("logoutTrans")]
        public string logoutTrans { get; set; }
        [JsonProperty("Target")]
        public string Target { get; set; }
        [JsonProperty("Achieved")]
        public string Achieved { get; set; }
        [JsonProperty("Win")]
        public string Win { get; set; }
        [JsonProperty("ViewAll")]
        public string ViewAll { get; set; }
        [JsonProperty("News")]
        public string News { get; set; }
        [JsonProperty("Article")]
        public string Article { get; set; }
        [JsonProperty("RedeemNow")]
        public string RedeemNow { get; set; }
        [JsonProperty("RewardDescription")]
        public string RewardDescription { get; set; }
        [JsonProperty("CheckOutLabelHeader")]
        public string CheckOutLabelHeader { get; set; }
        [JsonProperty("ViewArticleContent")]
        public string ViewArticleContent { get; set; }
        [JsonProperty("HomeUploadInvoice")]
        public string HomeUploadInvoice { get; set; }
        [JsonProperty("HomeScanBtn")]
        public string HomeScanBtn { get; set; }
        [JsonProperty("HomeAllInvoice")]
        public string HomeAllInvoice { get; set; }
        [JsonProperty("HomeExistFile")]
        public string HomeExistFile { get; set; }
        [JsonProperty("InvoiceTrans")]
        public string InvoiceTrans { get; set; }
        [JsonProperty("TransactionTrans")]
        public string TransactionTrans { get; set; }
        [JsonProperty("YourNameTrans")]
        public string YourNameTrans { get; set; }
        [JsonProperty("SaveTrans")]
        public string SaveTrans { get; set; }
        [JsonProperty("ProfileEditHeaderTrans")]
        public string ProfileEditHeaderTrans { get; set; }
        [JsonProperty("NotificationHeaderTrans")]
        public string NotificationHeaderTrans { get; set; }
        [JsonProperty("CouponTrans")]
        public string CouponTrans { get; set; }
        [JsonProperty("SalesTrans")]
        public string SalesTrans { get; set; }
        /// <summary>
        /// This property is separate from QtyText above. Reading "QtyTrans" fills only this
        /// property and reading "QtyText" fills only that one, so an input with just one of them
        /// leaves the other null.
        /// </summary>
        [JsonProperty("QtyTrans")]
        public string QtyTrans { get; set; }
        [JsonProperty("CostTrans")]
        public string CostTrans { get; set; }
        [JsonProperty("TotalAmountTrans")]
        public string TotalAmountTrans { get; set; }
        [JsonProperty("DownloadTrans")]
        public string DownloadTrans { get; set; }
        [JsonProperty("EarnedHeaderTrans")]
        public string EarnedHeaderTrans { get; set; }
        [JsonProperty("RedeemedHeaderTrans")]
        public string RedeemedHeaderTrans { get; set; }

        [JsonProperty("AddInvoiceHeaderText")]
        public string AddInvoiceHeaderText { get; set; }

        [JsonProperty("InvoicePicTrans")]
        public string InvoicePicTrans { get; set; }
        [JsonProperty("InvoiceNumTrans")]
        public string InvoiceNumTrans { get; set; }
        [JsonProperty("InvoiceDateTrans")]
        public string InvoiceDateTrans { get; set; }
        [JsonProperty("ProductsTrans")]
        public string ProductsTrans { get; set; }
        [JsonProperty("AddProductsTrans")]
        public string AddProductsTrans { get; set; }
        [JsonProperty("EnterNumberPlaceHolder")]
        public string EnterNumberPlaceHolder { get; set; }
        [JsonProperty("EnterAmountPlaceHolder")]
        public string EnterAmountPlaceHolder { get; set; }
        [JsonProperty("DoneBtnTrans")]
        public string DoneBtnTrans { get; set; }
        [JsonProperty("NewItemHeaderTrans")]
        public string NewItemHeaderTrans { get; set; }
        [JsonProperty("AddbtnTrans")]
        public string AddbtnTrans { get; set; }
        [JsonProperty("SelectedItemTrans")]
        public string SelectedItemTrans { get; set; }
        [JsonProperty("PriceTrans")]
        public string PriceTrans { get; set; }
        [JsonProperty("QuantityTrans")]
        public string QuantityTrans { get; set; }
        [JsonProperty("SelectPlaceHolder")]
        public string SelectPlaceHolder { get; set; }
        [JsonProperty("PricePlaceHolder")]
        public string PricePlaceHolder { get; set; }
        [JsonProperty("QuantityPlaceHolder")]
        public string QuantityPlaceHolder { get; set; }
        [JsonProperty("TotAmtPlaceHolder")]
        public string TotAmtPlaceHolder { get; set; }
        [JsonProperty("SearchProductPlaceHolder")]
        public string SearchProductPlaceHolder { get; set; }
        [JsonProperty("AddCouponHeaderTrans")]
        public string AddCouponHeaderTrans { get; set; }
        [JsonProperty("AddedCodesTrans")]
        public string AddedCodesTrans { get; set; }
        [JsonProperty("CouponCodeTrans")]
        public string CouponCodeTrans { get; set; }
        [JsonProperty("ClaimedHeaderTrans")]
        public string ClaimedHeaderTrans { get; set; }
        [JsonProperty("UnClaimedHeaderTrans")]
        public string UnClaimedHeaderTrans { get; set; }
        [JsonProperty("ClaimedInvoiceTrans")]
        public string ClaimedInvoiceTrans { get; set; }
        [JsonProperty("ClaimedCouponTrans")]
        public string ClaimedCouponTrans { get; set; }
        [JsonProperty("ApplyFiltersTrans")]
        public string ApplyFiltersTrans { get; set; }
        [JsonProperty("TotalTrans")]
        public string TotalTrans { get; set; }
        [JsonProperty("InvalidPhTrans")]
        public string InvalidPhTrans { get; set; }
        [JsonProperty("InvalidNameTrans")]
        public string InvalidNameTrans { get; set; }
        [JsonProperty("EnterCodeTrans")]
        public string EnterCodeTrans { get; set; }
        /// <summary>
        /// If the input lists the same key twice, the property is assigned once for each occurrence
        /// as the reader moves through the object. For example, two "PointsStatementHeaderTrans"
        /// entries leave the second value in place.
        /// </summary>
        [JsonProperty("PointsStatementHeaderTrans")]
        public string PointsStatementHeaderTrans { get; set; }
        [JsonProperty("PointsStatementLinkTrans")]
        public string PointsStatementLinkTrans { get; set; }
        [JsonProperty("HighestTargetTrans")]
        public string HighestTargetTrans { get; set; }
        [JsonProperty("DaysToGoTrans")]
        public string DaysToGoTrans { get; set; }
        [JsonProperty("RemainingTrans")]
        public string RemainingTrans { get; set; }
        [JsonProperty("DaysLeftTrans")]
        public string DaysLeftTrans { get; set; }
        [JsonProperty("GoalSelectedTrans")]
        public string GoalSelectedTrans { get; set; }
        [JsonProperty("GoalAchievementTrans")]
        public string GoalAchievementTrans { get; set; }
        [JsonProperty("YourTargetTrans")]
        public string YourTargetTrans { get; set; }
        [JsonProperty("TotalAchievedTrans")]
        public string TotalAchievedTrans { get; set; }
        [JsonProperty("MinQualifierTrans")]
        public string MinQualifierTrans { get; set; }
        [JsonProperty("RewardsPointsTrans")]
        public string RewardsPointsTrans { get; set; }
        [JsonProperty("GoalTarget")]
        public string GoalTarget { get; set; }
        [JsonProperty("LastDateGoalSelectionTrans")]
        public string LastDateGoalSelectionTrans { get; set; }
        [JsonProperty("SelectedGoalTrans")]
        public string SelectedGoalTrans { get; set; }
        [JsonProperty("ChangeTrans")]
        public string ChangeTrans { get; set; }
        [JsonProperty("SelectGoalBelowOptionTrans")]
        public string SelectGoalBelowOptionTrans { get; set; }
        [JsonProperty("SelectBtnTrans")]
        public string SelectBtnTrans { get; set; }
        [JsonProperty("CancelBtnTrans")]
        public string CancelBtnTrans { get; set; }
        [JsonProperty("Quiz")]
        public string Quiz { get; set; }
        [JsonProperty("Game")]
        public string Game { get; set; }
        [JsonProperty("AnswerWinTrans")]
        public string AnswerWinTrans { get; set; }
        [JsonProperty("FirstDemoTrans")]
        public string FirstDemoTrans { get; set; }
        [JsonProperty("LevelTrans")]
        public string LevelTrans { get; set; }
        [JsonProperty("CongratsText")]
        public string CongratsText { get; set; }
        [JsonProperty("WowText")]
        public string WowText { get; set; }
        [JsonProperty("RewardsPointsEarned")]
        public string RewardsPointsEarned { get; set; }
        [JsonProperty("UserTrans")]
        public string UserTrans { get; set; }
        [JsonProperty("NoOffLineCached")]
        public string NoOffLineCached { get; set; }
        [JsonProperty("OfflineInvoiceCoupon")]
        public string OfflineInvoiceCoupon { get; set; }
        [JsonProperty("NoOffLineCachedCoupon")]
        public string NoOffLineCachedCoupon { get; set; }
        [JsonProperty("AddOneCouponCode")]
        public string AddOneCouponCode { get; set; }
        [JsonProperty("DuplicateCouponCode")]
        public string DuplicateCouponCode { get; set; }
        [JsonProperty("MaxEightCouponClaim")]
        public string MaxEightCouponClaim { get; set; }
        [JsonProperty("OfflineInvoiceCouponAddSubmit")]
        public string OfflineInvoiceCouponAddSubmit { get; set; }
        /// <summary>
        /// This key is distinct from SomethigWentWrongTrans above. The two keys are read and
        /// written independently, so an input must supply each under its own spelling for both
        /// properties to be filled.
        /// </summary>
        [JsonProperty("SomethingWentWrong")]
        public string SomethingWentWrong { get; set; }
        [JsonProperty("SecurityQuestionSuccess")]
        public string SecurityQuestionSuccess { get; set; }
        [JsonProperty("PasswordChangedSuccess")]
        public string PasswordChangedSuccess { get; set; }
        [JsonProperty("PasswordInValid")]
        public string PasswordInValid { get; set; }
        [JsonProperty("ClaimSubmissionFailed")]
        public string ClaimSubmissionFailed { get; set; }
        [JsonProperty("Claims")]
        public string Claims { get; set; }
        [JsonProperty("ClaimSuccessful")]
        public string ClaimSuccessful { get; set; }
        /// <summary>
        /// UnableTakePic and UnableTakePicText above are bound to different keys. Setting one in
        /// the JSON or in code does not change the other.
        /// </summary>
        [JsonProperty("UnableTakePic")]
        public string UnableTakePic { get; set; }
        [JsonProperty("CouponAlreadyScanned")]
        public string CouponAlreadyScanned { get; set; }
        [JsonProperty("AllFielsMandatory")]
        public string AllFielsMandatory { get; set; }
        [JsonProperty("ClaimResolveSuccess")]
        public string ClaimResolveSuccess { get; set; }
        [JsonProperty("ClaimResolvesFailed")]
        public string ClaimResolvesFailed { get; set; }
        [JsonProperty("AboutUsPageTitle")]
        public string AboutUsPageTitle { get; set; }
        [JsonProperty("EditForm")]
        public string EditForm { get; set; }
        [JsonProperty("Activate")]
        public string Activate { get; set; }
        [JsonProperty("ConfirmPassword")]
        public string ConfirmPassword { get; set; }
        [JsonProperty("SetSecurityQuestion")]
        public string SetSecurityQuestion { get; set; }
        [JsonProperty("SelectASecurityQuestion")]
        public string SelectASecurityQuestion { get; set; }
        [JsonProperty("SecurityAnswer")]
        public string SecurityAnswer { get; set; }
        [JsonProperty("PleaseAccept")]
        public string PleaseAccept { get; set; }
        [JsonProperty("TermsAndConditions")]
        public string TermsAndConditions { get; set; }
        /// <summary>
        /// The JSON key contains a space, which a C# identifier cannot hold. The attribute binds
        /// "Notification Preferrence" in the input to this property. Serialization writes the key
        /// back with the space, and an input key without the space is not matched here.
        /// </summary>
        [JsonProperty("Notification Preferrence")]
        public string NotificationPreferrence { get; set; }
        /// <summary>
        /// ActivationCode and ActivationCodeTrans further down are separate keys. A value under
        /// "ActivationCode" fills only this property, and the other stays null unless its own key
        /// is present.
        /// </summary>
        [JsonProperty("ActivationCode")]
        public string ActivationCode { get; set; }
        [JsonProperty("ActivationInfo")]
        public string ActivationInfo { get; set; }
        [JsonProperty("SetPassword")]
        public string SetPassword { get; set; }
        [JsonProperty("YesBtnTrans")]
        public string YesBtnTrans { get; set; }
        [JsonProperty("ProfileEdit")]
        public string ProfileEdit { get; set; }
        [JsonProperty("TextInvoiceNo")]
        public string TextInvoiceNo { get; set; }
        [JsonProperty("SearchBySaledID")]
        public string SearchBySaledID { get; set; }
        [JsonProperty("SearchByInvoiceNo")]
        public string SearchByInvoiceNo { get; set; }
        [JsonProperty("SearchByCouponCode")]
        public string SearchByCouponCode { get; set; }
        [JsonProperty("SearchTerm")]
        public string SearchTerm { get; set; }

        /// <summary>
        /// Properties are filled in whatever order their keys appear in the JSON. None depends on
        /// another, so the order of keys in the source, and the order of declarations here, has no
        /// effect on the result.
        /// </summary>
        [JsonProperty("TextStatus")]
        public string TextStatus { get; set; }
        [JsonProperty("TextUsed")]
        public string TextUsed { get; set; }
        [JsonProperty("TextFailed")]
        public string TextFailed { get; set; }
        [JsonProperty("TextInvalid")]
        public string TextInvalid { get; set; }
        [JsonProperty("TextNotYetActive")]
        public string TextNotYetActive { get; set; }
        [JsonProperty("TextCouponInactive")]
        public string TextCouponInactive { get; set; }
        [JsonProperty("TextCouponExpired")]
        public string TextCouponExpired { get; set; }
        [JsonProperty("TextCouponAlreadyRedeemed")]
        public string TextCouponAlreadyRedeemed { get; set; }
        [JsonProperty("TextSearchByProductId")]
        public string TextSearchByProductId { get; set; }
        [JsonProperty("TextSearchBySKUs")]
        public string TextSearchBySKUs { get; set; }
        [JsonProperty("TextDateOfClaim")]
        public string TextDateOfClaim { get; set; }
        [JsonProperty("TextMonthOfSale")]
        public string TextMonthOfSale { get; set; }
        [JsonProperty("TextMonthOfClaim")]
        public string TextMonthOfClaim { get; set; }
        [JsonProperty("TextBtnApply")]
        public string TextBtnApply { get; set; }
        [JsonProperty("TextBtnClearAll")]
        public string TextBtnClearAll { get; set; }
        [JsonProperty("TextBtnSubmitted")]
        public string TextBtnSubmitted { get; set; }
        [JsonProperty("TextBtnChallenged")]
        public string TextBtnChallenged { get; set; }
        [JsonProperty("TextBtnApproved")]
        public string TextBtnApproved { get; set; }
        [JsonProperty("TextBtnRejected")]
        public string TextBtnRejected { get; set; }
        [JsonProperty("TextGQManager")]
        public string TextGQManager { get; set; }
        [JsonProperty("LastDatePromotionTrans")]
        public string LastDatePromotionTrans { get; set; }
        [JsonProperty("TextParticipantSelectedGoal")]
        public string TextParticipantSelectedGoal { get; set; }
        [JsonProperty("TextTeamPerformance")]
        public string TextTeamPerformance { get; set; }
        [JsonProperty("TextDownloadReport")]
        public string TextDownloadReport { get; set; }
        [JsonProperty("TextByGoal")]
        public string TextByGoal { get; set; }
        [JsonProperty("TextByTeam")]
        public string TextByTeam { get; set; }
        [JsonProperty("TextMyTeamsInvoice")]
        public string TextMyTeamsInvoice { get; set; }
        [JsonProperty("TextAll")]
        public string TextAll { get; set; }
        [JsonProperty("TextClaimedBy")]
        public string TextClaimedBy { get; set; }
        [JsonProperty("TextPleaseWait")]
        public string TextPleaseWait { get; set; }
        [JsonProperty("TextThresholdBasedPromotion")]
        public string TextThresholdBasedPromotion { get; set; }
        [JsonProperty("TextPointsEarned")]
        public string TextPointsEarned { get; set; }
        [JsonProperty("TextSelectProduct")]
        public string TextSelectProduct { get; set; }
        [JsonProperty("TextPointsStructure")]
        public string TextPointsStructure { get; set; }
        [JsonProperty("TextDescription")]
        public string TextDescription { get; set; }
        [JsonProperty("TextFilter")]
        public string TextFilter { get; set; }
        [JsonProperty("TextFromDate")]
        public string TextFromDate { get; set; }
        [JsonProperty("TextToDate")]
        public string TextToDate { get; set; }
        /// <summary>
        /// The extra spaces inside the accessor braces are only formatting. TextPromotionName is
        /// read and written exactly like the other auto-properties.
        /// </summary>
        [JsonProperty("TextPromotionName")]
        public string TextPromotionName {  get; set; }
        [JsonProperty("TextRedeem")]
        public string TextRedeem { get; set; }
        [JsonProperty("TextOriginalClaimedBy")]
        public string TextOriginalClaimedBy { get; set; }
        [JsonProperty("TextChallengedBy")]
        public string TextChallengedBy { get; set; }
        [JsonProperty("TextReasonForChallenge")]
        public string TextReasonForChallenge { get; set; }
        [JsonProperty("TextSelectWinner")]
        public string TextSelectWinner { get; set; }
        [JsonProperty("TextBtnUpdate")]
        public string TextBtnUpdate { get; set; }
        [JsonProperty("TextChangePassword")]
        public string TextChangePassword { get; set; }
        [JsonProperty("TextCurrentPassword")]
        public string TextCurrentPassword { get; set; }
        [JsonProperty("TextNewPassword")]
        public string TextNewPassword { get; set; }
        [JsonProperty("TextSelfRegistration")]
        public string TextSelfRegistration { get; set; }
        [JsonProperty("TextFingerprintLogin")]
        public string TextFingerprintLogin { get; set; }
        [JsonProperty("PrivacyPolicyTrans")]
        public string PrivacyPolicyTrans { get; set; }
        [JsonProperty("TermsofUseTrans")]
        public string TermsofUseTrans { get; set; }
        [JsonProperty("ActivationCodeTrans")]
        public string ActivationCodeTrans { get; set; }
        [JsonProperty("RedeemBtnsTrans")]
        public string RedeemBtnsTrans { get; set; }
        [JsonProperty("ChooseDealerandProduct")]
        public string ChooseDealerandProduct { get; set; }
        /// <summary>
        /// State, Dealer, Product, Profile and Thickness are bound through their attributes like
        /// the rest. Reading matches any casing of these keys, and serialization writes them
        /// exactly as given here.
        /// </summary>
        [JsonProperty("State")]
        public string State { get; set; }
        [JsonProperty("Dealer")]
        public string Dealer { get; set; }
        [JsonProperty("Product")]
        public string Product { get; set; }
        [JsonProperty("Profile")]
        public string Profile { get; set; }
        [JsonProperty("Thickness")]
        public string Thickness { get; set; }
        [JsonProperty("SelectState")]
        public string SelectState { get; set; }
        [JsonProperty("SelectDealer")]
        public string SelectDealer { get; set; }
        [JsonProperty("SelectProduct")]
        public string SelectProduct { get; set; }
        [JsonProperty("SelectProfile")]
        public string SelectProfile { get; set; }
        /// <summary>
        /// A new text is added by declaring another string property with its own JsonProperty
        /// attribute. Only keys named in attributes or property names bind, so a key added to the
        /// JSON source has no effect until a matching property exists in this class.
        /// </summary>
        [JsonProperty("SelectThickness")]
        public string SelectThickness { get; set; }
    }
}
