/*
 * Holds the JSON reply to an activation request: a nested User record plus an activation code.
 * Newtonsoft.Json attributes map the JSON keys onto properties whose casing differs from those
 * keys.
 */
using Newtonsoft.Json;

namespace ALNERIO.Achievo.Models
{
    public class actOtpResponse
    {
        [JsonProperty("user")]
        public User? user { get; set; }

        [JsonProperty("activationCode")]
        public string? ActivationCode { get; set; }
    }

    public class User
    {
        [JsonProperty("userid")]
        public string? id;

        [JsonProperty("email")]
        public string? Email { get; set; }

        [JsonProperty("firstName")]
        public string? FirstName { get; set; }

        [JsonProperty("lastName")]
        public string? LastName { get; set; }

        [JsonProperty("mobileNumber")]
        public string? MobileNumber { get; set; }

        [JsonProperty("hasBeenActivated")]
        public bool HasBeenActivated { get; set; }

        [JsonProperty("organisation")]
        public Organisation? Organisation { get; set; }

        [JsonProperty("jobRole")]
        public JobRole? JobRole { get; set; }

        [JsonProperty("username")]
        public string? userName { get; set; }
    }
}
