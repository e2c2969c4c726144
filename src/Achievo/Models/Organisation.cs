/*
 * Maps an organisation's JSON keys onto properties by explicit name. These cover contact details,
 * a three-line address and a nested Country.
 */
using Newtonsoft.Json;

namespace ALNERIO.Achievo.Models
{
    public class Organisation

    {

        [JsonProperty("id")]

        public string? Id { get; set; }

        [JsonProperty("name")]

        public string? Name { get; set; }

        /// <summary>
        /// Typed object, so it holds whatever token the reply sends, such as a string or a number,
        /// and readers must test its type before use.
        /// </summary>
        [JsonProperty("organisationCode")]

        public object? OrganisationCode { get; set; }

        [JsonProperty("phone")]

        public string? Phone { get; set; }

        [JsonProperty("email")]

        public string? Email { get; set; }

        /// <summary>
        /// Online is a non-nullable bool, so a missing key leaves it false.
        /// </summary>
        [JsonProperty("online")]

        public bool Online { get; set; }

        [JsonProperty("address1")]

        public string? Address1 { get; set; }

        [JsonProperty("address2")]

        public string? Address2 { get; set; }

        [JsonProperty("address3")]

        public string? Address3 { get; set; }

        [JsonProperty("town")]

        public string? Town { get; set; }

        [JsonProperty("county")]

        public string? County { get; set; }

        [JsonProperty("postCode")]

        public string? PostCode { get; set; }

        [JsonProperty("country")]

        public Country? Country { get; set; }

    }
}
