// Stand-in for the programme's server (stubs/Backend): the records it keeps in memory. The seed file
// (seed.json) is read into these classes, and the server adds to them and changes them as the app
// calls it. Dates in the seed may be written relative to the day the server starts ("today-30").
using Newtonsoft.Json;

namespace Achievo.Backend;

/// <summary>The whole state: what seed.json holds, plus what the calls add.</summary>
public sealed class SeedData
{
    public InstanceRecord Instance { get; set; } = new();
    public SettingsRecord Settings { get; set; } = new();
    public List<OrganisationRecord> Organisations { get; set; } = new();
    public List<UserRecord> Users { get; set; } = new();
    public List<AudienceRecord> Audiences { get; set; } = new();
    public List<ProductRecord> Products { get; set; } = new();
    public DealerCatalogue Dealers { get; set; } = new();
    public List<ClaimConfigRecord> ClaimConfigurations { get; set; } = new();
    public List<CouponRecord> Coupons { get; set; } = new();
    public List<SaleRecord> Sales { get; set; } = new();
    public List<InvoiceRecord> Invoices { get; set; } = new();
    public List<TransactionRecord> Transactions { get; set; } = new();
    public List<NotificationRecord> Notifications { get; set; } = new();
    public List<MenuRecord> Menus { get; set; } = new();
    public List<HubPageRecord> HubPages { get; set; } = new();
    public List<CmsPageRecord> CmsPages { get; set; } = new();
    public List<MessagePageRecord> MessagePages { get; set; } = new();
    public List<FaqPageRecord> FaqPages { get; set; } = new();
    public List<FileRecord> Files { get; set; } = new();
    public List<PromotionRecord> Promotions { get; set; } = new();
    public List<ThresholdPageRecord> ThresholdPages { get; set; } = new();
    public List<GoalQuestRecord> GoalQuests { get; set; } = new();
    public List<CatalogueItemRecord> Catalogue { get; set; } = new();
    public List<WebItemRecord> WebItems { get; set; } = new();
}

public sealed class InstanceRecord
{
    public string Code { get; set; }
    public string ClientName { get; set; }
    public string ClientKey { get; set; }
    public string EnvironmentKey { get; set; }
    /// <summary>Other values of the Nexus-Environment-Key header that are accepted (the app's POST key).</summary>
    public List<string> AcceptedEnvironmentKeys { get; set; } = new();
    public string PrimaryColor { get; set; }
    public string SecondaryColor { get; set; }
    public string TertiaryColor { get; set; }
    /// <summary>The hub page the home screen shows (GetConfig's HubPageID).</summary>
    public string HomeHubPageId { get; set; }
    public string PointSummaryPageId { get; set; }
    public bool IsGameEnabled { get; set; }
    public string CountryCode { get; set; } = "India";
    public string Currency { get; set; } = "INR";
    public string CurrencySymbol { get; set; } = "₹";
}

public sealed class SettingsRecord
{
    public int AccessTokenSeconds { get; set; } = 3600;
    public int RefreshTokenSeconds { get; set; } = 14 * 24 * 3600;
    public int OtpSeconds { get; set; } = 300;
    public string DefaultPlatformLanguage { get; set; } = "en-GB";
    public List<LanguageRecord> PlatformLanguages { get; set; } = new();
    public bool EnableFingerprintLogin { get; set; }
    public bool EnableFacialIdLogin { get; set; }
    public bool OtpBasedActivation { get; set; }
    public bool OtpBasedLogin { get; set; }
    public bool ShowPointBalanceInPlatform { get; set; } = true;
    public string IanaTimeZone { get; set; } = "Asia/Kolkata";
    public string PlatformAdminEmail { get; set; }
    public string CatalogueId { get; set; }
    public string ProgramNumber { get; set; }
    public bool EnableMerchandise { get; set; } = true;
    public bool EnableExperience { get; set; }
    public string AndroidStoreVersion { get; set; }
    public bool IsAndroidForceUpdateRequired { get; set; }
    public string AppleStoreVersion { get; set; }
    public List<string> SecurityQuestions { get; set; } = new();
    public string SupportPhone { get; set; }
    public string SupportEmail { get; set; }
}

public sealed class LanguageRecord
{
    public string Culture { get; set; }
    public string Name { get; set; }
}

public sealed class OrganisationRecord
{
    public string Id { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }
    public string Phone { get; set; }
    public string Email { get; set; }
    public string Address1 { get; set; }
    public string Town { get; set; }
    public string County { get; set; }
    public string PostCode { get; set; }
    public string CountryIso { get; set; } = "IN";
    public string CountryName { get; set; } = "India";
}

public sealed class UserRecord
{
    public string Id { get; set; }
    public string Username { get; set; }
    public string Password { get; set; }
    public string Email { get; set; }
    public string Mobile { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Culture { get; set; } = "en-GB";
    /// <summary>"participant", "approver" (invoice approvals), "manager" (GoalQuest manager view).</summary>
    public List<string> Roles { get; set; } = new();
    public string OrganisationCode { get; set; }
    public string JobRole { get; set; }
    public string Tier { get; set; }
    public bool Activated { get; set; }
    public DateTime? ActivatedDate { get; set; }
    public string ActivationCode { get; set; }
    public bool LockedOut { get; set; }
    public string SecurityQuestion { get; set; }
    public string SecurityAnswer { get; set; }
    public string AccountNumber { get; set; }
    public bool TermsAccepted { get; set; }
    public bool EmailOptIn { get; set; } = true;
    public bool SmsOptIn { get; set; }
    public bool MobilePushOptIn { get; set; } = true;
    /// <summary>Base64 of the profile picture, or null.</summary>
    public string ProfileImage { get; set; }
    public string ProfileImageType { get; set; } = "image/png";

    [JsonIgnore] public List<DeviceRecord> Devices { get; } = new();
    [JsonIgnore] public List<LoginReportRecord> LoginReports { get; } = new();

    public bool Has(string role) => Roles.Any(r => string.Equals(r, role, StringComparison.OrdinalIgnoreCase));
    public string FullName => $"{FirstName} {LastName}".Trim();
}

public sealed class DeviceRecord
{
    public string PlayerId { get; set; }
    public string DeviceName { get; set; }
    public string DeviceMake { get; set; }
    public string OsVersion { get; set; }
    public string PlatformType { get; set; }
    public bool IsFingerPrintEnabled { get; set; }
    public DateTime RegisteredUtc { get; set; }
}

public sealed class LoginReportRecord
{
    public DateTime ReceivedUtc { get; set; }
    public string LoginDateTime { get; set; }
    public string Source { get; set; }
    public string LoginType { get; set; }
    public string LoginMethod { get; set; }
    public string UserAgent { get; set; }
}

public sealed class AudienceRecord
{
    public string Id { get; set; }
    public string Name { get; set; }
    public List<string> Members { get; set; } = new();
}

public sealed class ProductRecord
{
    public string Id { get; set; }
    public string ExternalIdentifier { get; set; }
    public string Name { get; set; }
    public string ProductMasterId { get; set; }
    public bool Online { get; set; } = true;
    /// <summary>Points for one unit claimed on an approved invoice line or a sale.</summary>
    public int PointsPerUnit { get; set; }
    public Dictionary<string, string> Attributes { get; set; } = new();
}

public sealed class DealerCatalogue
{
    public List<StateRecord> States { get; set; } = new();
    public List<DealerRecord> Dealers { get; set; } = new();
    public List<DealerProductRecord> Products { get; set; } = new();
}

public sealed class StateRecord
{
    public string Value { get; set; }
    public string Name { get; set; }
    public string Country { get; set; } = "India";
}

public sealed class DealerRecord
{
    public string DealerId { get; set; }
    public string DealerName { get; set; }
    public string State { get; set; }
}

public sealed class DealerProductRecord
{
    public string ProductId { get; set; }
    public string Description { get; set; }
    public List<DealerProfileRecord> Profiles { get; set; } = new();
}

public sealed class DealerProfileRecord
{
    public string ProductId { get; set; }
    public string Description { get; set; }
    public List<DealerProfileRecord> Thicknesses { get; set; } = new();
}

public sealed class ClaimConfigRecord
{
    public string Id { get; set; }
    public string Name { get; set; }
    /// <summary>"invoice" or "sales".</summary>
    public string Kind { get; set; }
    public string ProductMasterId { get; set; }
    public string ResolvingAudienceId { get; set; }
    public string DisplayToAudienceId { get; set; }
    public bool ClaimRequiresInvoiceUpload { get; set; }
    public int MaxNoOfFiles { get; set; }
    public string FileTypes { get; set; }
    public int MaxFileSize { get; set; }
    public string FileSizeMetrics { get; set; }
    public bool IsQuantityEnabled { get; set; }
    public bool IsValueEnabled { get; set; }
    public int DaysAllowedToClaimSale { get; set; }
    public int DaysAllowedToChallengeClaim { get; set; }
    public int DaysAllowedToResolveClaim { get; set; }
    public bool ApproveClaims { get; set; }
    public List<InstructionRecord> Instructions { get; set; } = new();
    public List<FieldRecord> HeaderFields { get; set; } = new();
    public List<FieldRecord> LineItemFields { get; set; } = new();
    public List<string> EligibleOrganisations { get; set; } = new();
    public string IncludedColumns { get; set; }

    public bool IsInvoice => string.Equals(Kind, "invoice", StringComparison.OrdinalIgnoreCase);
    public bool IsSales => string.Equals(Kind, "sales", StringComparison.OrdinalIgnoreCase);
}

public sealed class InstructionRecord
{
    public string Id { get; set; }
    public string Culture { get; set; }
    public string Title { get; set; }
    public string Instruction { get; set; }
}

public sealed class FieldRecord
{
    public string Id { get; set; }
    public string Source { get; set; }
    public string Destination { get; set; }
    /// <summary>"Text", "Date", "integer", "decimal" or "email".</summary>
    public string DataType { get; set; }
    public bool Required { get; set; }
    public bool IsKey { get; set; }
    public int SortOrder { get; set; }
}

public sealed class CouponRecord
{
    public string Code { get; set; }
    public string ProductId { get; set; }
    public int Points { get; set; }
    public bool Active { get; set; } = true;
    public DateTime? ValidFrom { get; set; }
    public DateTime? ValidTo { get; set; }
    /// <summary>Who claimed it, once it has been claimed.</summary>
    public string ClaimedBy { get; set; }
    public DateTime? ClaimedUtc { get; set; }
}

public sealed class CouponClaimRecord
{
    public string UserId { get; set; }
    public string Code { get; set; }
    public string ProductId { get; set; }
    public string Status { get; set; }
    public string ErrorReason { get; set; }
    public int Points { get; set; }
    public DateTime ClaimedUtc { get; set; }
    public string SubmissionId { get; set; }
    public string ReferenceId { get; set; }
}

public sealed class DealerSubmissionRecord
{
    public string Id { get; set; }
    public string UserId { get; set; }
    public string DealerId { get; set; }
    public string DealerName { get; set; }
    public string ProductId { get; set; }
    public string ProductDescription { get; set; }
    public string ThicknessId { get; set; }
    public string Thickness { get; set; }
    public string Description { get; set; }
    public List<string> Coupons { get; set; } = new();
    public int Points { get; set; }
    public DateTime SubmittedUtc { get; set; }
}

public sealed class SaleRecord
{
    public string SaleId { get; set; }
    public string ClaimConfigurationId { get; set; }
    public string ProductId { get; set; }
    public int Quantity { get; set; }
    public double Value { get; set; }
    public DateTime DateOfSale { get; set; }
    public string InvoiceNumber { get; set; }
    public string OrganisationCode { get; set; }
    /// <summary>"Unclaimed", "Claimed", "Challenged" or "Resolved".</summary>
    public string Status { get; set; } = "Unclaimed";
    public string ClaimedBy { get; set; }
    public DateTime? ClaimedUtc { get; set; }
    public string ChallengedBy { get; set; }
    public string ChallengeReason { get; set; }
    public DateTime? StatusChangedUtc { get; set; }
    public string ResolveReason { get; set; }
    public string ResolvedBy { get; set; }
}

public sealed class InvoiceRecord
{
    public string Id { get; set; }
    public string UserId { get; set; }
    public string ClaimConfigurationId { get; set; }
    public string InvoiceNumber { get; set; }
    public DateTime DateOfSale { get; set; }
    public DateTime ClaimedUtc { get; set; }
    public string OrganisationCode { get; set; }
    public List<AttributeRecord> Attributes { get; set; } = new();
    public List<InvoiceLineRecord> Lines { get; set; } = new();
    public List<StoredFileRecord> Files { get; set; } = new();
}

public sealed class InvoiceLineRecord
{
    public string LineItemId { get; set; }
    public string ProductId { get; set; }
    public string ProductName { get; set; }
    public int Quantity { get; set; }
    public double Value { get; set; }
    public string AttributeJson { get; set; }
    public List<AttributeRecord> AdditionalAttributes { get; set; } = new();
    /// <summary>"Submitted", "Approved", "Rejected", "Challenged" or "Resubmitted".</summary>
    public string Status { get; set; } = "Submitted";
    public string RejectReason { get; set; }
    public string Remarks { get; set; }
    public DateTime? ActionDate { get; set; }
    public string ActionBy { get; set; }
    public int PointsAwarded { get; set; }
}

public sealed class AttributeRecord
{
    public string Name { get; set; }
    public string ValueAsString { get; set; }
    public string DataType { get; set; } = "Text";
    public int DataTypeIndex { get; set; }
    public bool IsKey { get; set; }
    public int SortOrder { get; set; }
}

public sealed class StoredFileRecord
{
    public string Id { get; set; }
    public string FileName { get; set; }
    public string ContentType { get; set; }
    [JsonIgnore] public byte[] Data { get; set; }
    public DateTime UploadedUtc { get; set; }
}

public sealed class TransactionRecord
{
    public string Id { get; set; }
    public string UserId { get; set; }
    public DateTime Date { get; set; }
    /// <summary>"earned", "redeemed" or "adjusted"; redeemed points are written as positive numbers.</summary>
    public string Type { get; set; } = "earned";
    public int Points { get; set; }
    public string Description { get; set; }
    public string BatchId { get; set; }
    public string PromotionId { get; set; }
    public string PromotionName { get; set; }
    /// <summary>For redemptions: the catalogue item.</summary>
    public string CatalogueItemId { get; set; }
}

public sealed class NotificationRecord
{
    public int Id { get; set; }
    public string UserId { get; set; }
    public string Title { get; set; }
    public string Message { get; set; }
    public DateTime CreatedDate { get; set; }
    public bool IsRead { get; set; }
    public bool Deleted { get; set; }
}

public sealed class MenuRecord
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string MenuType { get; set; }
    /// <summary>May contain "{base}" for this server's address.</summary>
    public string Url { get; set; }
    public int SortOrder { get; set; }
    public bool Show { get; set; } = true;
    public Dictionary<string, string> Translations { get; set; } = new();
    /// <summary>Only users with one of these roles see the entry; empty means everyone.</summary>
    public List<string> Roles { get; set; } = new();
    public List<MenuRecord> Children { get; set; } = new();
}

public sealed class HubPageRecord
{
    public string Id { get; set; }
    public string Title { get; set; }
    public List<HubGroupRecord> Groups { get; set; } = new();
}

public sealed class HubGroupRecord
{
    public int Id { get; set; }
    public bool EnableCarousel { get; set; }
    /// <summary>"items" (hub items) or a message component ("banner", "news", "training").</summary>
    public string Kind { get; set; } = "items";
    public string MessagePageId { get; set; }
    public List<HubItemRecord> Items { get; set; } = new();
}

public sealed class HubItemRecord
{
    public string Id { get; set; }
    /// <summary>promotion, goalquest, game, cms, quiz, league, mythresholdawards, monthlysales.</summary>
    public string Type { get; set; }
    public int TypeId { get; set; }
    public string Text { get; set; }
    /// <summary>What the item points at: a promotion, goal quest, web item or CMS page id.</summary>
    public string TargetId { get; set; }
    public Dictionary<string, string> DisplayName { get; set; } = new();
    public string AudienceId { get; set; }
    public string RedirectionLink { get; set; }
    public List<string> SelectedColumns { get; set; } = new();
}

public sealed class CmsPageRecord
{
    public string Id { get; set; }
    public string Name { get; set; }
    /// <summary>HTML by culture; may contain "{base}", "{firstName}", "{balance}".</summary>
    public Dictionary<string, string> Html { get; set; } = new();
}

public sealed class MessagePageRecord
{
    public string Id { get; set; }
    public string Name { get; set; }
    public List<CategoryRecord> Categories { get; set; } = new();
    public List<ArticleRecord> Articles { get; set; } = new();
}

public sealed class CategoryRecord
{
    public string Id { get; set; }
    public string Name { get; set; }
}

public sealed class ArticleRecord
{
    public string Id { get; set; }
    public DateTime ArticleDate { get; set; }
    public string Title { get; set; }
    public string TeaserText { get; set; }
    /// <summary>File-library token of the teaser image.</summary>
    public string TeaserImage { get; set; }
    public string FullText { get; set; }
    public List<string> CategoryIds { get; set; } = new();
}

public sealed class FaqPageRecord
{
    public string Id { get; set; }
    public string Name { get; set; }
    public List<ArticleRecord> Articles { get; set; } = new();
}

public sealed class FileRecord
{
    public string Token { get; set; }
    public string ContentType { get; set; } = "image/png";
    /// <summary>Base64 of the bytes; when empty a small image is drawn from Colour.</summary>
    public string Base64 { get; set; }
    public string Colour { get; set; }
}

public sealed class PromotionRecord
{
    public string Id { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }
    /// <summary>"aot" (achievement over target), "threshold", "league" or "monthlysales".</summary>
    public string Kind { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    /// <summary>"quantity" or "value".</summary>
    public string MetricsOn { get; set; } = "quantity";
    public List<string> ProductIds { get; set; } = new();
    public string AudienceId { get; set; }
    public List<TargetRecord> Targets { get; set; } = new();
    public List<ThresholdRecord> Thresholds { get; set; } = new();
    public int WinningPositions { get; set; }
    public int QuantityOfPosition { get; set; }
    public bool ShowInfographic { get; set; } = true;
    public bool ShowMessages { get; set; } = true;
    public bool ShowTimeRemaining { get; set; } = true;
    public bool ShowLastUpdated { get; set; } = true;
}

public sealed class TargetRecord
{
    public int Level { get; set; }
    public double Target { get; set; }
    public int Reward { get; set; }
}

public sealed class ThresholdRecord
{
    public string ProductId { get; set; }
    public int MinQuantity { get; set; }
    public int? MaxQuantity { get; set; }
    public int Points { get; set; }
}

public sealed class ThresholdPageRecord
{
    public string Id { get; set; }
    public string PageName { get; set; }
    public string PromotionId { get; set; }
    public bool IsInMenu { get; set; } = true;
    public Dictionary<string, string> Names { get; set; } = new();
}

public sealed class GoalQuestRecord
{
    public string Id { get; set; }
    public string DisplayName { get; set; }
    public DateTime PromotionStartDate { get; set; }
    public DateTime PromotionEndDate { get; set; }
    public DateTime GoalSelectionStartDate { get; set; }
    public DateTime GoalSelectionEndDate { get; set; }
    public DateTime? MinimumQualifierEndDate { get; set; }
    public List<string> ProductIds { get; set; } = new();
    public string AudienceId { get; set; }
    /// <summary>Each participant's baseline; a level's target is baseline + the level's increase.</summary>
    public Dictionary<string, double> Baselines { get; set; } = new();
    public double MinimumQualifierTarget { get; set; }
    public int ManagerPointsPerAchiever { get; set; }
    public List<GoalLevelRecord> Levels { get; set; } = new();
    public string HtmlContent { get; set; }
    /// <summary>userId -> chosen level id.</summary>
    public Dictionary<string, string> Selections { get; set; } = new();
}

public sealed class GoalLevelRecord
{
    public string Id { get; set; }
    public int TargetLevel { get; set; }
    public int TargetIncrease { get; set; }
    public int Points { get; set; }
    public string RewardDescription { get; set; }
}

public sealed class CatalogueItemRecord
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public int Points { get; set; }
    public string ImageToken { get; set; }
}

/// <summary>A game, quiz or report that the app shows as a web page.</summary>
public sealed class WebItemRecord
{
    public string Id { get; set; }
    /// <summary>"game", "quiz" or "report".</summary>
    public string Kind { get; set; }
    public string Slug { get; set; }
    public string Title { get; set; }
    public string Description { get; set; }
    public List<string> Questions { get; set; } = new();
}
