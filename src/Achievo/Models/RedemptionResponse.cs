/*
 * Redemption hand-off shapes. RedemptionResponse and ExperienceResponse carry a target URL with a
 * session ID or a post data string. postDatas holds account and address fields under snake_case
 * names.
 */
using Newtonsoft.Json;

namespace ALNERIO.Achievo.Models
{
    public class RedemptionResponse
    {
        [JsonProperty("redirectUrl")]
        public string RedirectURL { get; set; }

        [JsonProperty("sessionID")]
        public string SessionID { get; set; }
    }
    public class ExperienceResponse
    {
        [JsonProperty("url")]
        public string url { get; set; }

        /// <summary>
        /// postData is a single string, not a postDatas object; nothing here converts it.
        /// </summary>
        [JsonProperty("postData")]
        public string postData { get; set; }
    }
    public class postDatas
    {
        /// <summary>
        /// program_id and account_number are object, so either a number or a string binds.
        /// </summary>
        public object program_id { get; set; }
        public object account_number { get; set; }
        public string account_id { get; set; }
        public string customer_code { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string country { get; set; }
        public string address1 { get; set; }
        public string address2 { get; set; }
        public string address3 { get; set; }
        public string city { get; set; }
        public string zip { get; set; }
        public string token { get; set; }
    }

}
