/*
 * Declares data shapes for threshold promotions, grouped as nested types in an otherwise empty
 * outer class. ThresholdRoot and HubPageThresholdPreview carry a promotion id with a raw attribute
 * JSON string, and ThresholdRoot adds a list of per-culture Name entries. promotionDetails holds a
 * promotion's full record. attributeJsonMatrix nests BillCode with its CustomBillCode list,
 * LastUploadIds and SalesAchievementMethod. ThresholdSku and PointsEarned hold per-product rows,
 * and none of the types contains logic.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics.Platform;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ALNERIO.Achievo.Models
{
    public class ThresholdAwards
    {
        public ThresholdAwards()
        {

        }
        /// <summary>
        /// One localized label, where culture identifies the language and name holds the text;
        /// ThresholdRoot.names keeps a list of these.
        /// </summary>
        public class Name
        {
            public string culture { get; set; }
            public string name { get; set; }
        }

        public class HubPageThresholdPreview
        {
            public string PromotionId { get; set; }
            public string AttributeJson { get; set; }
            /// <summary>
            /// Non-nullable dates fall back to DateTime.MinValue when not supplied, so an unset
            /// range cannot be told apart from a real one by checking for null.
            /// </summary>
            public DateTime StartDate { get; set; }
            public DateTime EndDate { get; set; }
        }

        public class ThresholdRoot
        {
            public string id { get; set; }
            public string pageName { get; set; }
            public string promotionId { get; set; }
            public string attributeJson { get; set; }
            public bool isInMenu { get; set; }
            public List<Name> names { get; set; }
        }

        public class ThresholdSku
        {
            public string product { get; set; }
            public int minQuantity { get; set; }
            /// <summary>
            /// maxQuantity is nullable while minQuantity is not, so a row can carry a lower bound
            /// with no upper one, such as minimum 10 and maximum null.
            /// </summary>
            public int? maxQuantity { get; set; }
            public int points { get; set; }
            /// <summary>
            /// Holds a MAUI ImageSource rather than a path, so this row keeps a UI object alongside
            /// its data.
            /// </summary>
            public ImageSource image { get; set; }
        }

        public class PointsEarned
        {
            public string product { get; set; }
            public int points { get; set; }
            public int quantity { get; set; }
        }

        public class promotionDetails
        {
            public string id { get; set; }
            public string code { get; set; }
            public string name { get; set; }
            public string promotionType { get; set; }
            public string promotionTypeName { get; set; }
            public string participantAudienceId { get; set; }
            public string reportingAudienceId { get; set; }
            public DateTime startDate { get; set; }
            public DateTime endDate { get; set; }
            public string attributesJson { get; set; }
            /// <summary>
            /// Typed as object, so whatever arrives here stays untyped and callers must inspect it
            /// themselves.
            /// </summary>
            public object eligibilityRules { get; set; }
            public List<string> metrics { get; set; }
            public string currency { get; set; }
            public bool currencySpendable { get; set; }
            public string promotionMetricStatus { get; set; }
            /// <summary>
            /// Like the start and end dates, this reads as DateTime.MinValue when not supplied.
            /// </summary>
            public DateTime metricsStopAt { get; set; }
            public bool currencyRewardable { get; set; }
            public bool enableBanking { get; set; }
     
            public bool isDraft { get; set; }
            public bool enableCopy { get; set; }
        }

        public class BillCode
        {
            public string description { get; set; }

            public string groupCode { get; set; }
            public string primaryBillingCode { get; set; }
            public string secondaryBillingCode { get; set; }
            /// <summary>
            /// Extra attribute and value pairs beyond the fixed codes; null unless set.
            /// </summary>
            public List<CustomBillCode> customBillCodes { get; set; }
        }

        public class CustomBillCode
        {
            public string attribute { get; set; }
            public string value { get; set; }
        }
        
        public class LastUploadIds
        {
            public string thresholdPromotionEligibleProducts { get; set; }
        }

        public class attributeJsonMatrix
        {
            public string runPromotionMetricsOn { get; set; }
            public string thresholdConfigurationOn { get; set; }  
            public string productMasterId { get; set; }
            public SalesAchievementMethod salesAchievementMethod { get; set; }
            public bool enableBillCode { get; set; }
            public BillCode billCode { get; set; }
            public string communicationId { get; set; }
            public LastUploadIds lastUploadIds { get; set; }
        }


        public class SalesAchievementMethod
        {
            public string name { get; set; }
            public string displayName { get; set; }
        }


    }
}
