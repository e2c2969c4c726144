/*
 * Declares the account, organisation and app-configuration shapes exchanged as JSON, with
 * Newtonsoft.Json attributes where a wire name must be fixed or differs from the property.
 * UserData is the central record and links to PrimaryOrganisation, which holds a Country, and to
 * UserBank. AppUpdate links to PreloginAccess and a PlatformLanguage list, and WebResponse wraps
 * an ActivationWebResponse with an HTML string. The types carry no logic beyond default values.
 */
using ALNERIO.Achievo.Constants;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ALNERIO.Achievo.Models
{
    public class UserData
    {
        public string id { get; set; }
        public string email { get; set; }
        public string username { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string mobileNumber { get; set; }
        public bool isRegistrationRemainderEmailSent { get; set; }
        /// <summary>
        /// Non-nullable, so a missing date reads as DateTime.MinValue.
        /// </summary>
        public DateTime accountActivatedDate { get; set; }
        public bool accountLockedOut { get; set; }
        public string status { get; set; }
        public bool termsAccepted { get; set; }
        public PrimaryOrganisation primaryOrganisation { get; set; }
        public string primaryJobRoleDescription { get; set; }
        public UserBank userBank { get; set; }
        /// <summary>
        /// Untyped lists: each element stays whatever the deserializer produces for object, so
        /// callers must cast or inspect it.
        /// </summary>
        public List<object> userEmails { get; set; }
        public List<object> userPhoneNumbers { get; set; }
        public List<object> userAddresses { get; set; }
        public bool deleted { get; set; }
        public bool isAdmin { get; set; }
        public object nickname { get; set; }
        public object title { get; set; }
        public object suffix { get; set; }
        public object middleName { get; set; }
        public object country { get; set; }
        public object terminationDate { get; set; }
        public string deviceId { get; set; }
        public object timeZone { get; set; }
        public object tier { get; set; }

        public object userCookiePolicyAcceptedDetails { get; set; }
        /// <summary>
        /// Both culture fields start at AppConstants.ApiUrl.DefaultCulture, so a new UserData, or
        /// one whose incoming data omits them, still holds that default; a value present in the
        /// data replaces it.
        /// </summary>
        public string culture { get; set; } = AppConstants.ApiUrl.DefaultCulture;
        public string Selectedculture { get; set; } = AppConstants.ApiUrl.DefaultCulture;
    }

    public class Country
    {
        public string isoCode { get; set; }
        public string fullName { get; set; }
        public string isoCode2 { get; set; }
    }

    public class AcctDetails
    {
        /// <summary>
        /// Being a Guid, an id that is not a valid GUID fails deserialization instead of being kept
        /// as text.
        /// </summary>
        [JsonProperty("id")]
        public Guid id { get; set; }
        /// <summary>
        /// These attributes repeat the property names, fixing the JSON keys so that renaming the C#
        /// properties would not change the wire format.
        /// </summary>
        [JsonProperty("username")]

        public string username { get; set; }
        [JsonProperty("emailAddress")]

        public string emailAddress { get; set; }
        [JsonProperty("mobilePhoneNumber")]

        public string mobilePhoneNumber { get; set; }
    }

    public class OTPResponse
    {
        [JsonProperty("ReferenceID")]
        public string ReferenceID { get; set; }
    }

    public class LoginReport
    {
        /// <summary>
        /// Kept as a string rather than a DateTime, so its format is whatever the producer writes.
        /// </summary>
        public string LoginDateTime { get; set; }
        public string Source { get; set; }
        public string browserName { get; set; }
        public string browserVersion { get; set; }
        public string ipAddress { get; set; }
        public string userAgent { get; set; }
        public string loginType { get; set; }
        public string loginMethod { get; set; }
    }

    public class ActivationWebResponse
    {

        public string url { get; set; }
        public string baseUrl { get; set; }
        public string token { get; set; }
        public string regId { get; set; }
        public string companyId { get; set; }
        public string userRegisterFormId { get; set; }
        public string activationFormId { get; set; }
        public string userProfileFormId { get; set; }
        public string editUserFormId { get; set; }
        
        public string OrgCode { get; set; }
    }

    public class PrimaryOrganisation
    {
        public string id { get; set; }
        public string name { get; set; }
        public string organisationCode { get; set; }
        public string phone { get; set; }
        public string email { get; set; }
        public bool online { get; set; }
        public string address1 { get; set; }
        public string address2 { get; set; }
        public string address3 { get; set; }
        public string town { get; set; }
        public string county { get; set; }
        public string postCode { get; set; }
        public Country country { get; set; }
    }

    public class UserBank
    {
        public string userId { get; set; }
        public string accountId { get; set; }
        public string accountNumber { get; set; }
    }

    public class Points
    {
        public int points { get; set; }

    }

    public class AppVersionInfo
    {
        /// <summary>
        /// The wire names differ from the property names: appPlayStoreVersion fills
        /// AndroidStoreVersion and appAppleStoreVersion fills AppleStoreVersion.
        /// </summary>
        [JsonProperty("appPlayStoreVersion")]
        public string AndroidStoreVersion { get; set; }
        [JsonProperty("appAppleStoreVersion")]
        public string AppleStoreVersion { get; set; }
        /// <summary>
        /// Kept as a string, unlike the boolean per-platform flags in AppUpdate, so callers must
        /// parse it before testing it.
        /// </summary>
        [JsonProperty("isForceUpdateRequired")]
        public string IsForceUpdateRequired { get; set; }
    }

    /// <summary>
    /// Same shape as SystemSettingsModel.PlatformLanguage but a separate type;
    /// AppUpdate.platformLanguages resolves to this top-level one.
    /// </summary>
    public class PlatformLanguage
    {
        public string languageCulture { get; set; }
        public string languageName { get; set; }
    }

    public class PreloginAccess
    {
        public bool preLoginPrivacyPolicy { get; set; }
        public bool preLoginCookies { get; set; }
        public bool preLoginContactUs { get; set; }
        public bool preLoginTermsOfUse { get; set; }
        public bool preLoginAccessAdvice { get; set; }
    }

    public class AppUpdate
    {
        public string defaultPlatformLanguage { get; set; }
        public string ianaTimeZone { get; set; }
        public List<PlatformLanguage> platformLanguages { get; set; }
        public bool otpBasedActivation { get; set; }
        public bool otpBasedLogin { get; set; }
        public PreloginAccess preloginAccess { get; set; }

        //For Android
        public string androidStoreVersion { get; set; }
        /// <summary>
        /// Each platform has its own version string and boolean force-update flag, read
        /// independently of the other.
        /// </summary>
        public bool isAndroidForceUpdateRequired { get; set; }

        //For IOS
        public string appleStoreVersion { get; set; }
        public bool isIOSForceUpdateRequired { get; set; }
    }

    public class UserPanVerification
    {
        public bool success { get; set; }
        public bool status { get; set; }
    }


    public class WebResponse
    {
        public ActivationWebResponse loaderContent { get; set; }
        /// <summary>
        /// Starts as an empty string rather than null, so it can be read or concatenated before
        /// being set.
        /// </summary>
        public string ActivationWebHtml { get; set; } = string.Empty;
    }



}
