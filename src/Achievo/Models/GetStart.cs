/*
 * Holds one carousel item's titles, image and description; these plain auto-properties raise no
 * ReactiveObject change notifications.
 */
using ReactiveUI;

namespace ALNERIO.Achievo.Models
{
    public class GetStart : ReactiveObject
    {
        public string? Title { get; set; }
        public string? Title1 { get; set; }
        public string? carouselImage { get; set; }
        public string? Description { get; set; }
    }
}
