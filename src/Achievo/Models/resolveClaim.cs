/*
 * Claim resolution shapes: ResolveItem records who claimed and who challenged an item and the
 * challenge reason, along with a ClaimStatus.
 */
namespace ALNERIO.Achievo.Models
{
    public class resolveClaim
    {
        public resolveClaim()
        {
        }
        /// <summary>
        /// A displayName, a name and an int index, each matched by property name since none has a
        /// JsonProperty.
        /// </summary>
        public class ClaimStatus
        {
            public string displayName { get; set; }
            public string name { get; set; }
            public int index { get; set; }
        }

        public class ResolveItem
        {
            public ClaimStatus claimStatus { get; set; }

            [Newtonsoft.Json.JsonProperty("claimedByUserId")]
            public string claimedByUserId { get; set; }

            [Newtonsoft.Json.JsonProperty("claimedByUsername")]
            public string claimedByUsername { get; set; }

            [Newtonsoft.Json.JsonProperty("challengedByUserId")]
            public string challengedByUserId { get; set; }

            [Newtonsoft.Json.JsonProperty("challengedByUsername")]
            public string challengedByUsername { get; set; }

            [Newtonsoft.Json.JsonProperty("challengeReason")]
            public string challengeReason { get; set; }
        }


    }

}
