/*
 * Maps an error reply's "error" and "error_description" keys; the description lands in
 * errormessage.
 */
using Newtonsoft.Json;

namespace ALNERIO.Achievo.Models
{
    public class ResponseError
    {
        [JsonProperty("error")]
        public string? error { get; set; }

        [JsonProperty("error_description")]
        public string? errormessage { get; set; }
    }
}
