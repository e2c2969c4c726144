/*
 * Holds a carousel item and a configuration response. CMSCaurosel gives each item placeholder text
 * and its own image loaded from a bundled file, and ConfigResponse maps JSON keys through
 * Newtonsoft attributes.
 */
using ReactiveUI;

namespace ALNERIO.Achievo.Models {
    /// <summary>
    /// Its auto-properties never raise ReactiveObject change notifications, so bindings do not see
    /// later assignments.
    /// </summary>
    public class CMSCaurosel : ReactiveObject
    {
        public string htmlContent { get; set; } = "Tap to View More";
        public string id { get; set; } = string.Empty;

        public Microsoft.Maui.Controls.ImageSource imageSource { get; set; } = Microsoft.Maui.Controls.ImageSource.FromFile("contest_image_1.png");
    }

    public class ConfigResponse
    {
        [Newtonsoft.Json.JsonProperty("HubPageID")]
        public string HubPageID { get; set; }
        [Newtonsoft.Json.JsonProperty("isGameEnabled")]
        public string isGameEnabled { get; set; }
        [Newtonsoft.Json.JsonProperty("mostRedeemedDefaultId")]
        public string mostRedeemedDefaultId { get; set; } = "";
     
        [Newtonsoft.Json.JsonProperty("pointSummaryPageId")]
        public string pointSummaryPageId { get; set; }
    }
}
