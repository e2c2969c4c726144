/*
 * Maps a client instance's JSON description onto properties through Newtonsoft.Json names. It
 * covers an identifying code and client name, the API instance address, client and environment
 * keys, and branding and legal links: a logo, three colours, and privacy and terms pages. Colours
 * and URLs stay raw strings, so deserializing checks none of their formats, and keys absent from
 * the JSON leave their properties null.
 */
using Newtonsoft.Json;

namespace ALNERIO.Achievo.Models
{
    public class Instance
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("clientName")]
        public string ClientName { get; set; }


        [JsonProperty("apiInstanceURL")]
        public string ApiInstanceUrl { get; set; }

        [JsonProperty("clientKey")]
        public string ClientKey { get; set; }

        [JsonProperty("environmentKey")]
        public string EnvironmentKey { get; set; }

        [JsonProperty("logoUrl")]
        public string LogoUrl { get; set; }

        [JsonProperty("primaryColor")]
        public string PrimaryColor { get; set; }

        [JsonProperty("secondaryColor")]
        public string SecondaryColor { get; set; }

        [JsonProperty("tertiaryColor")]
        public string TertiaryColor { get; set; }

        [JsonProperty("privacyPolicyUrl")]
        public string PrivacyPolicyUrl { get; set; }

        [JsonProperty("termsOfUseUrl")]
        public string TermsOfUseUrl { get; set; }


    }
}
