/*
 * Describes one banner carousel item: its strings start empty rather than null, and ShowContent
 * starts true. It derives from ReactiveObject, but its plain auto-properties raise no change
 * notifications when set.
 */
using ReactiveUI;
using System.Reactive.Linq;

namespace ALNERIO.Achievo.Models
{
    public class BannerCarousel : ReactiveObject
    {
        public string Title { get; set; } = "";
        public string Id { get; set; } = "";
        public string Title1 { get; set; } = "";
        public string carouselImage { get; set; } = "";
        public string Description { get; set; } = "";
        public string argument { get; set; } = "";
        public bool ShowContent { get; set; } = true;
        public string content { get; set; } = "";

        /// <summary>
        /// Left at the bool default, false, until something sets it.
        /// </summary>
        public bool DefaultValue { get; set; }

    }
}
