/*
 * One most-redeemed catalogue item as read from JSON, with each property bound to an explicit key.
 */
using Newtonsoft.Json;

namespace ALNERIO.Achievo.Models
{
    public class MostRedeemedResponse
    {
        [JsonProperty("programId")]
        public string ProgramId { get; set; }
        /// <summary>
        /// The range arrives as a string, not as numbers.
        /// </summary>
        [JsonProperty("pointRange")]
        public string PointRange { get; set; }
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
        [JsonProperty("primaryImageUrl")]
        public string PrimaryImageUrl { get; set; }
        /// <summary>
        /// pointValue (double) and points (int) are separate keys; this class does not relate them.
        /// </summary>
        [JsonProperty("pointValue")]
        public double PointValue { get; set; }

       
        [JsonProperty("productUrl")]
        public string ProductUrl { get; set; }
        [JsonProperty("points")]
        public int Points { get; set; }
    }
}
