/*
 * Models the hub page data. HubData holds rows of HubItems, and each row's Items carry a type,
 * display name and selected item that decide what it shows. The other nested types hold content
 * for message, contest, league and promotion views. Members tagged with JsonProperty are bound by
 * Newtonsoft.Json from the names the API uses. Colours, charts, percentages and images are display
 * values meant to be set on the objects afterwards. Translated labels come from
 * AppConstants.ApiUrl.SelectedCultureTrans, either once at construction or on every read,
 * depending on the member.
 */
using System.Collections.ObjectModel;
using ALNERIO.Achievo.Constants;
using System.Collections.Generic;
using System;
using Newtonsoft.Json;
using SkiaSharp;
using Microcharts;

namespace ALNERIO.Achievo.Models
{
    public class hubPageResponse
    {
        public hubPageResponse(){}

        #region HUBResults
        public class Permissions
        {
            public string id { get; set; }
            public List<string> audienceIds { get; set; }
            public object displayToParticipantAudience { get; set; }
            public object displayToReportingAudience { get; set; }
        }

        public class SelectedColumn
        {
            public string name { get; set; }
        }

        public class SelectedItem
        {
            public string id { get; set; }
            public string name { get; set; }
            public Permissions permissions { get; set; }
            public string displayName { get; set; }
            public string type { get; set; }
            public bool? snapshotEnabled { get; set; }
            public List<SelectedColumn> selectedColumns { get; set; }
            public bool? canDelete { get; set; }
            public DateTime StartDate { get; set; }
            public DateTime EndDate { get; set; }
        }

        public class DisplayName
        {
            /// <summary>
            /// Names arrive keyed by culture code. Only en-GB and fr-FR are mapped here, so with
            /// Newtonsoft.Json's default settings any other culture key is dropped when read.
            /// </summary>
            [JsonProperty("en-GB")]
            public string EnGB { get; set; }

            [JsonProperty("fr-FR")]
            public string FrFR { get; set; }
        }

        public class Display
        {
            public string name { get; set; }
            public bool selected { get; set; }
        }

        public class OrderBy
        {
            public string id { get; set; }
            public string name { get; set; }
        }

        public class Hide
        {
            public string name { get; set; }
            public bool selected { get; set; }
        }

        public class Article
        {
            public string Id { get; set; }
            public DateTime ArticleDate { get; set; }
            public string Title { get; set; }
            public string TeaserText { get; set; }
            public string TeaserImage { get; set; }
            public string Description { get; set; }
            public string AttributeJson { get; set; }
            public string TeaserImageToken { get; set; }
            public List<object> Categories { get; set; }
        }

        public class MessagePageItems
        {
            public string Id { get; set; }
            public List<string> DisplayType { get; set; }
            public bool ShowThumbnailImage { get; set; }
            public bool ShowTitle { get; set; }
            public bool ShowTeaser { get; set; }
            public bool ShowArticleDate { get; set; }
            public bool HideCategory { get; set; }
            public string messageType { get; set; }
            public List<Article> Articles { get; set; }
            public List<object> Categories { get; set; }
        }

        public class ContestPageItems
        {
            public string Id { get; set; }
            public string Name { get; set; }
            public string Currency { get; set; }
            /// <summary>
            /// The JSON key is "Targets" while the property is named ContestTargets, so this
            /// attribute is what binds the two.
            /// </summary>
            [JsonProperty("Targets")]
            public ObservableCollection<ContestTargets> ContestTargets { get; set; }
            public double Achieved { get; set; }
            /// <summary>
            /// These start as false, so they stay false when the data omits them. They become null
            /// only if the data sends an explicit null.
            /// </summary>
            public bool? ShowInfographic { get; set; } = false;
            public bool? ShowMessages { get; set; } = false;
            public bool? ShowTimeRemaining { get; set; } = false;
            public bool? ShowLastUpdated { get; set; } = false;
            public string payLoad { get; set; }
            public string unit { get; set; }
            /// <summary>
            /// Picks a translated unit label by comparing unit in lower case. "Quantity" or
            /// "QUANTITY" gives QtyText, and "Value" gives valueText. Null or any other text gives
            /// an empty string, because the null-conditional call yields null, which equals
            /// neither. The translation is read on every get, so it follows the current culture
            /// set.
            /// </summary>
            public string UnitText 
            {
                get
                {
                    if(unit?.ToLower() == "quantity")
                    {
                        return AppConstants.ApiUrl.SelectedCultureTrans.QtyText;
                         
                    }
                    else if(unit?.ToLower() == "value")
                    {
                        return AppConstants.ApiUrl.SelectedCultureTrans.valueText;
                        
                    }
                    else
                    {
                        return "";
                    }
                }

            }
            
            public DateTime StartDate { get; set; }
            public DateTime EndDate { get; set; }
            /// <summary>
            /// Starts as DateTime.MinValue rather than null. It becomes null only when the data
            /// carries an explicit null, and it keeps MinValue when the data omits it.
            /// </summary>
            public DateTime? LastUpdated { get; set; } = default(DateTime);
        }

        /// <summary>
        /// One level of a contest's targets. Target, Reward and Level are bound from the JSON. The
        /// other members hold achieved and remaining amounts, percentage text, a Microcharts chart
        /// and a SkiaSharp colour for display.
        /// </summary>
        public class ContestTargets
        {
            [JsonProperty("Target")]
            public double Target { get; set; }

            [JsonProperty("Reward")]
            public int Reward { get; set; }

            [JsonProperty("Level")]
            public int Level { get; set; }
            public double AchievedAmout { get; set; }
            /// <summary>
            /// The title is a fixed English default. The achieved and remaining titles below are
            /// read from the translation set once, when the object is constructed, so a later
            /// culture switch leaves existing objects unchanged.
            /// </summary>
            public string Title { get; set; } = "Total Target";
            public string AchievedTitle { get; set; } = AppConstants.ApiUrl.SelectedCultureTrans.Achieved;
            public string RemainingTitle { get; set; } = AppConstants.ApiUrl.SelectedCultureTrans.RemainingTrans;
            public string Percentage { get; set; }
            public double Remaining { get; set; }
            public Chart chartEntries { get; set; }
            public SKColor BgColor { get; set; }
            /// <summary>
            /// Nullable width that starts at 200 until something assigns it.
            /// </summary>
            public int? gridWidth { get; set; } = 200;
            /// <summary>
            /// Unlike the titles above, this label is read from the translation set on every get.
            /// </summary>
            public string RewardsPointsText
            {
                get
                {
                    return AppConstants.ApiUrl.SelectedCultureTrans.RewardsPointsTrans;
                }
            }
        }

        /// <summary>
        /// One hub tile. typeId and type identify its kind, and selectedItem, display, orderBy and
        /// hide carry its settings.
        /// </summary>
        public class Item
        {
            [JsonProperty("id")]
            public string id { get; set; }

            [JsonProperty("selectedItem")]
            public SelectedItem selectedItem { get; set; }

            [JsonProperty("displayName")]
            public DisplayName displayName { get; set; }

            [JsonProperty("typeId")]
            public int typeId { get; set; }

            [JsonProperty("type")]
            public string type { get; set; }

            [JsonProperty("text")]
            public string text { get; set; }

            /// <summary>
            /// Typed as object, so it accepts a string, a nested object or null from the data
            /// without failing to convert.
            /// </summary>
            [JsonProperty("errorMessage")]
            public object errorMessage { get; set; }

            [JsonProperty("hasAccess")]
            public bool hasAccess { get; set; }

            [JsonProperty("display")]
            public List<Display> display { get; set; }

            [JsonProperty("orderBy")]
            public OrderBy orderBy { get; set; }

            [JsonProperty("hide")]
            public Hide hide { get; set; }

            [JsonProperty("messageType")]
            public string messageType { get; set; }

            [JsonProperty("redirectionLink")]
            public string redirectionLink { get; set; }
        }

        public class cmsContentData
        {
            public string cmsContent { get; set; }
        }

        public class HubItems
        {
            [JsonProperty("id")]
            public int id { get; set; }

            [JsonProperty("Items")]
            public ObservableCollection<Item> Items { get; set; }

            [JsonProperty("enableCarousel")]
            public bool enableCarousel { get; set; }

            [JsonProperty("errorMessage")]
            public object errorMessage { get; set; }
        }

        public class HubData
        {
            public ObservableCollection<HubItems> HubDatas { get; set; }
        }

        public class IndividualHub
        {
            public string cmsContent { get; set; }
        }

        /// <summary>
        /// League table settings and entries. The Show flags and SelectedColumns relate to the
        /// table's columns, StartDate and EndDate bound the period, and Items holds the entries.
        /// </summary>
        public class LeagueHub
        {
            public object TextForAboveLeague { get; set; }
            public object TextForBelowLeague { get; set; }
            public int QuantityOfPosition { get; set; }
            public int WinningPositions { get; set; }
            public bool ShowParticipantColumn { get; set; }
            public bool ShowOrganisationNameColumn { get; set; }
            public bool ShowOrganisationCodeColumn { get; set; }
            public bool ShowJobRoleColumn { get; set; }
            public bool ShowRank { get; set; }
            public bool ShowResult { get; set; }
            public string LeagueType { get; set; }
            public DateTime StartDate { get; set; }
            public DateTime EndDate { get; set; }
            public string SalesAchievementLevel { get; set; }
            public ObservableCollection<string> SelectedColumns { get; set; }
            public ObservableCollection<LeagueItem> Items { get; set; }
        }

        /// <summary>
        /// One league entry. Rank, Result and identity fields come from the data. ProgressColor,
        /// Opacity, Percentage and ImgSrc are display values. User and Achieved are translated
        /// labels fixed at construction.
        /// </summary>
        public class LeagueItem
        {
            public string Id { get; set; }
            public bool IsCurrentUser { get; set; }
            public object Email { get; set; }
            public string Username { get; set; }
            public string FirstName { get; set; }
            public string LastName { get; set; }
            public string OrganisationCode { get; set; }
            public string OrganisationName { get; set; }
            public string JobRole { get; set; }
            public int Rank { get; set; }
            public double Result { get; set; }
            public Microsoft.Maui.Graphics.Color ProgressColor { get; set; }
            public string User { get; set; } = AppConstants.ApiUrl.SelectedCultureTrans.UserTrans;
            public string Achieved { get; set; } = AppConstants.ApiUrl.SelectedCultureTrans.Achieved;
            /// <summary>
            /// The setter is internal, so only code in this assembly can assign Opacity.
            /// </summary>
            public double Opacity { get; internal set; }
            public double Percentage { get; set; }
            public Microsoft.Maui.Controls.ImageSource ImgSrc { get; set; }
        }

        public class UserProfilePic
        {
            /// <summary>
            /// A public field rather than a property. Newtonsoft.Json still reads and writes public
            /// fields by default.
            /// </summary>
            public string profileImage;
        }

        /// <summary>
        /// Same contest shape as ContestPageItems, with Targets mapped to ContestTargets. Here
        /// Achieved is an int and the Show flags are plain bool, so an explicit null for a flag
        /// cannot be converted when the data is read.
        /// </summary>
        public class AOTHubItem
        {
            public string Name { get; set; }
            public DateTime StartDate { get; set; }
            public DateTime EndDate { get; set; }
            [JsonProperty("Targets")]
            public ObservableCollection<ContestTargets> ContestTargets { get; set; }
            public int Achieved { get; set; }
            /// <summary>
            /// Nullable with no initializer, unlike ContestPageItems.LastUpdated, so it stays null
            /// when the data omits it.
            /// </summary>
            public DateTime? LastUpdated { get; set; }
            public bool ShowInfographic { get; set; }
            public bool ShowMessages { get; set; }
            public bool ShowTimeRemaining { get; set; }
            public bool ShowLastUpdated { get; set; }
            public string Currency { get; set; }
            public string Quantity { get; set; }
            
        }
        #endregion





        /// <summary>
        /// A promotion record as the API sends it. attributesJson keeps nested settings as a raw
        /// string rather than an object, and the dates are non-nullable, so any omitted date reads
        /// as DateTime.MinValue.
        /// </summary>
        public class HubPrmotionComponent
        {
            public string attributesJson { get; set; }
            public string code { get; set; }
            public string currency { get; set; }
            public bool currencyRewardable { get; set; }
            public bool currencySpendable { get; set; }
            public string eligibilityRules { get; set; }
            public bool enableBanking { get; set; }
            public DateTime endDate { get; set; }
            public string id { get; set; }
            public List<String> metrics { get; set; }
            public DateTime metricsStopAt { get; set; }
            public string name { get; set; }
            public string participantAudienceId { get; set; }
            public string promotionMetricStatus { get; set; }
            public string promotionType { get; set; }
            public string promotionTypeName { get; set; }
            public string reportingAudienceId { get; set; }
            public DateTime startDate { get; set; }
        }


        /// <summary>
        /// Promotion settings where thresholds, showMonthlyProgress and schedulePromotionCron are
        /// plain strings, so any structure inside them has to be parsed by whoever reads them.
        /// </summary>
        public class HubPromotionAttribute{
            public string salesAchievementLeve { get; set; }
            public string salesAchievementMethod { get; set; }
            public string thresholds { get; set; }   
            public bool tiered { get; set; }
            public string runPromotionMetricsOn { get; set; }
            public string schedulePromotionCron { get; set; }
            public bool enableBillCode { get; set; }
            public string communicationId { get; set; }
            public string showMonthlyProgress { get; set; }
            public lastUploadIds lastUploadIds { get; set; }


        }
        /// <summary>
        /// The pair of upload ids held inside HubPromotionAttribute, one for sales targets and one
        /// for sales achieved.
        /// </summary>
        public class lastUploadIds
        {
            public string promotionParticipantSalesTargets { get; set; }
            public string promotionParticipantSalesAchieved { get; set; }

        }
        /// <summary>
        /// One month of sales, with the month as text, quantity as a whole number and value as a
        /// float.
        /// </summary>
        public class HubMonthlySale
        {
            public string month { get; set; }
            public int quantity { get; set; }
            public float value { get; set; }




        }
    }



}
