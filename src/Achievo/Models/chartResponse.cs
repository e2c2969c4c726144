/*
 * Defines the shapes of chart data read from JSON. ChartData gives claimed and approved values and
 * quantities for one month, Root gives the claimed count for one month, and chartlist bundles a
 * list of each. Month and year arrive as strings, values as doubles and quantities as ints.
 */
using ALNERIO.Achievo.ViewModels;
using Newtonsoft.Json;

namespace ALNERIO.Achievo.Models
{
    using System.Collections.Generic;

    public class chartResponse
    {
        public class ChartData
        {
            [JsonProperty("month")]
            public string month { get; set; }

            [JsonProperty("year")]
            public string year { get; set; }

            /// <summary>
            /// Values are doubles, so fractional amounts keep their decimals, while the quantities
            /// below are whole counts.
            /// </summary>
            [JsonProperty("valueClaimed")]
            public double valueClaimed { get; set; }

            [JsonProperty("valueApproved")]
            public double valueApproved { get; set; }

            [JsonProperty("quantityClaimed")]
            public int quantityClaimed { get; set; }

            [JsonProperty("quantityApproved")]
            public int quantityApproved { get; set; }
        }

        public class Root
        {
            [JsonProperty("month")]
            public string month { get; set; }

            [JsonProperty("year")]
            public string year { get; set; }

            [JsonProperty("claimedCount")]
            public int claimedCount { get; set; }
        }

        /// <summary>
        /// This type has no JsonProperty attributes, so its chart and couponChart keys rely on
        /// Newtonsoft's default name matching.
        /// </summary>
        public class chartlist
        {
            public List<ChartData> chart { get; set; }
            public List<Root> couponChart { get; set; }
        }
    }

}
