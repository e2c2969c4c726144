using ReactiveUI;

namespace ALNERIO.Achievo.Models
{
    /// <summary>
    /// Defaults are empty text, not null; plain auto-properties raise no change notifications.
    /// </summary>
    public class HubPageCarousel : ReactiveObject
    {
        /// <summary>
        /// Banner Title for HubPage.
        /// </summary>
        public string? Title { get; set; } = "";

        /// <summary>
        /// Banner Description for HubPage.
        /// </summary>
        public string? TeaserText { get; set; } = "";

        /// <summary>
        /// Banner Thumbnail for HubPage.
        /// </summary>
        public string? TeaserImage { get; set; } = "";
    }
}
