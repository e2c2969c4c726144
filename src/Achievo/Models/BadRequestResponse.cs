/*
 * Maps an error reply's snake_case "error" and "error_description" keys onto properties through
 * Newtonsoft.Json names.
 */
using Newtonsoft.Json;

namespace ALNERIO.Achievo.Models
{
    public class BadRequestResponse
    {
        [JsonProperty(PropertyName = "error")]
        public string Error { get; set; }

        [JsonProperty(PropertyName = "error_description")]
        public string ErrorDescription { get; set; }
    }

}
