/*
 * Holds one inventory code that maps to the JSON key "inventoryCode".
 */
using Newtonsoft.Json;

namespace ALNERIO.Achievo.Service.Services
{
    public class couponServiceData
    {
        [JsonProperty("inventoryCode")]
        public string inventoryCode { get; set; }

    }
}
