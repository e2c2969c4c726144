/*
 * Describes one news banner item with the same fields as a banner carousel item except content.
 * Its strings start empty, ShowContent starts true, and its auto-properties raise no change
 * notifications.
 */
using ReactiveUI;
using System.Reactive.Linq;

namespace ALNERIO.Achievo.Models
{
    public class BannerNewsCarousel : ReactiveObject
    {
        public string Title { get; set; } = "";
        public string Id { get; set; } = "";
        public string Title1 { get; set; } = "";
        public string carouselImage { get; set; } = "";
        public string Description { get; set; } = "";
        public string argument { get; set; } = "";
        public bool ShowContent { get; set; } = true;

        public bool DefaultValue { get; set; }

    }
}
