/*
 * Points statement shapes. PointsStatementList is one dated points entry, and
 * PointsStatementHistoryList wraps a set of those entries with a total. pointList turns a set of
 * entries into a labelled group with a count caption. PromotionUserId mirrors a promotion record,
 * with most fields left as object.
 */
using System;
using System.Collections.Generic;
namespace ALNERIO.Achievo.Models
{
    public class PointsStatement
    {
        public PointsStatement()
        {
        }
        public class PointsStatementList
        {
            [Newtonsoft.Json.JsonProperty("userId")]
            public string userId { get; set; }
            [Newtonsoft.Json.JsonProperty("date")]
            public DateTime date { get; set; }
            [Newtonsoft.Json.JsonProperty("batchId")]
            public string batchId { get; set; }
            [Newtonsoft.Json.JsonProperty("description")]
            public string description { get; set; }
            [Newtonsoft.Json.JsonProperty("points")]
            public int points { get; set; }

            [Newtonsoft.Json.JsonProperty("promotionName")]
            public string promotionName { get; set; }

            [Newtonsoft.Json.JsonProperty("promotionId")]
            public string promotionId { get; set; }
        }
        public class PointsStatementHistoryList
        {
            [Newtonsoft.Json.JsonProperty("totalNumberOfItems")]
            public int totalNumberOfItems { get; set; }
            /// <summary>
            /// Bound from the JSON key items, not from the property name.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("items")]
            public List<PointsStatement.PointsStatementList> pointsStatementLists { get; set; }
        }
        /// <summary>
        /// A list of statement entries that carries its own label and count caption.
        /// </summary>
        public class pointList : List<PointsStatement.PointsStatementList>
        {
            public string dateTime { get; set; }
            public string CountByDate { get; set; }


            /// <summary>
            /// The base constructor copies pointsHistory, so later changes to the source list are
            /// not reflected. CountByDate is fixed at construction: three entries give Total 3. A
            /// null pointsHistory throws from the base constructor before the label is set.
            /// </summary>
            public pointList(string name, List<PointsStatement.PointsStatementList> pointsHistory) :
                base(pointsHistory)
            {
                this.dateTime = name;
                this.CountByDate = "Total " + pointsHistory.Count;
            }
        }
        public class PromotionUserId
        {
            public string id { get; set; }
            /// <summary>
            /// Fields typed object accept any JSON value, including null, without a type error; a
            /// consumer must check the runtime type before use.
            /// </summary>
            public object code { get; set; }
            public string name { get; set; }
            public string promotionType { get; set; }
            public object promotionTypeName { get; set; }
            public object participantAudienceId { get; set; }
            public object reportingAudienceId { get; set; }
            public object startDate { get; set; }
            public object endDate { get; set; }
            public object attributesJson { get; set; }
            public object eligibilityRules { get; set; }
            public List<object> metrics { get; set; }
            public object currency { get; set; }
            public bool currencySpendable { get; set; }
            public object promotionMetricStatus { get; set; }
            public object metricsStopAt { get; set; }
            public bool currencyRewardable { get; set; }
            public bool enableBanking { get; set; }
            public bool isDraft { get; set; }
            public bool enableCopy { get; set; }
        }
    }
}
