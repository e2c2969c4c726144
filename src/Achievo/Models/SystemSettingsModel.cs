/*
 * Declares the shapes of system-wide settings as plain property bags, grouped as nested types
 * inside an otherwise empty outer class. SystemSettings is the root and holds lists of
 * PlatformLanguage and CatalogueReference entries. None of the types has logic, defaults or
 * validation, so every value is whatever the deserializer or caller puts there.
 */
namespace ALNERIO.Achievo.Models
{
    public class SystemSettingsModel
    {
        public SystemSettingsModel()
        {
        }

        /// <summary>
        /// One entry of SystemSettings.catalogueReferences, pairing an ISO code with a catalogue
        /// id, a program number and two enable flags.
        /// </summary>
        public class CatalogueReference
        {
            public string isoCode { get; set; }
            public string catalogueId { get; set; }
            public string programNumber { get; set; }
            public bool isEnableMerchandise { get; set; }
            public bool isEnableExperience { get; set; }
        }

        /// <summary>
        /// Same shape as the top-level PlatformLanguage in this namespace but a distinct type, so
        /// an instance of one cannot be assigned to the other.
        /// </summary>
        public class PlatformLanguage
        {
            public string languageCulture { get; set; }
            public string languageName { get; set; }
        }

        public class SystemSettings
        {

            public string organisationUpdateMethod { get; set; }
            public string userUpdateMethod { get; set; }
            public string platformAdminEmail { get; set; }
            public bool autoAccountActivationEmail { get; set; }
            public bool autoAccountActivationReminderEmail { get; set; }
            public int accountActivationReminderEmailDelayInDays { get; set; }
            public int showNotificationInMessageCenterForDays { get; set; }
            public bool showPointBalanceInPlatform { get; set; }
            public string ianaTimeZone { get; set; }
            public string analyticsTrackingId { get; set; }
            public string defaultPlatformLanguage { get; set; }
            /// <summary>
            /// Both lists stay null unless set, so callers must check before iterating.
            /// </summary>
            public List<PlatformLanguage> platformLanguages { get; set; }
            public List<CatalogueReference> catalogueReferences { get; set; }
            public string automatedUploadEmail { get; set; }
            public string automatedUploadFolder { get; set; }
            public bool accountCreatedEmail { get; set; }
            public bool transactionWiseBanking { get; set; }
            public bool enableAutomaticBanking { get; set; }
            public bool pointStatementEmail { get; set; }
            public bool otpBasedActivation { get; set; }
            public bool otpBasedLogin { get; set; }
            public bool enableFingerprintLogin { get; set; }
            public string embeddedReport { get; set; }
            public string embeddedReportAzureApplicationId { get; set; }
            public string embeddedReportWorkspaceId { get; set; }
            public bool isFIFOEnabled { get; set; }
            public bool showExpiredData { get; set; }
            /// <summary>
            /// The expiry period is split into a type and a value, both kept as strings, so any
            /// numeric use of the value needs parsing.
            /// </summary>
            public string expiryPeriodType { get; set; }
            public string expiryPeriodValue { get; set; }
            public bool isNewSellXY { get; set; }
            public string pointStatementSummaryEmail { get; set; }
            public string pointStatementSummaryCron { get; set; }
            public string mostRedeemedDefaultId { get; set; }
        }
    }
}
