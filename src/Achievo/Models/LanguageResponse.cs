/*
 * Plain data shapes for a platform settings payload read with Newtonsoft.Json. LanguageResponse
 * carries program-wide flags, email and login options, time zone, expiry and report settings, plus
 * arrays of Platformlanguage and Cataloguereference entries. No attributes are used, so each JSON
 * key binds to the property of the same name, matched case-insensitively on read. The types hold
 * no logic or validation: a key absent from the payload leaves strings and arrays null, flags
 * false and numbers 0.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ALNERIO.Achievo.Models
{
    /// <summary>
    /// Wraps a single list under the key languages; the list stays null if that key is missing.
    /// </summary>
    public class LanguageList
    {
        public List<Language> languages { get; set; }
    }

    public class LanguageResponse
    {
        public string organisationUpdateMethod { get; set; }
        public string userUpdateMethod { get; set; }
        public string platformAdminEmail { get; set; }
        public bool autoAccountActivationEmail { get; set; }
        public bool autoAccountActivationReminderEmail { get; set; }
        /// <summary>
        /// Whole days as an int; a missing key gives 0.
        /// </summary>
        public int accountActivationReminderEmailDelayInDays { get; set; }
        public bool showPointBalanceInPlatform { get; set; }
        public string ianaTimeZone { get; set; }
        public string analyticsTrackingId { get; set; }
        public string defaultPlatformLanguage { get; set; }
        public Platformlanguage[] platformLanguages { get; set; }
        public Cataloguereference[] catalogueReferences { get; set; }
        public string automatedUploadEmail { get; set; }
        public string automatedUploadFolder { get; set; }
        public bool accountCreatedEmail { get; set; }
        public bool enableFingerprintLogin { get; set; }
        public bool enableFacialIdLogin { get; set; }
        public bool transactionWiseBanking { get; set; }
        public bool enableAutomaticBanking { get; set; }
        public bool pointStatementEmail { get; set; }
        public bool otpBasedActivation { get; set; }
        public bool otpBasedLogin { get; set; }
        public string embeddedReport { get; set; }
        public string embeddedReportAzureApplicationId { get; set; }
        public string embeddedReportWorkspaceId { get; set; }
        public bool isFIFOEnabled { get; set; }
        public bool showExpiredData { get; set; }
        public string expiryPeriodType { get; set; }
        /// <summary>
        /// Kept as a string next to expiryPeriodType, so any numeric use must parse it first.
        /// </summary>
        public string expiryPeriodValue { get; set; }
        public bool isNewSellXY { get; set; }



    }

    public class Platformlanguage
    {
        public string languageCulture { get; set; }
        public string languageName { get; set; }
        public bool IsSelected { get; set; }
    }

    public class Cataloguereference
    {
        public string isoCode { get; set; }
        public string catalogueId { get; set; }
        public string programNumber { get; set; }
        public bool isEnableMerchandise { get; set; }
        public bool isEnableExperience { get; set; }
    }

}
