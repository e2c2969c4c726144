/*
 * Holds an article section's text and its image, the image defaulting to an empty-string source.
 */
namespace ALNERIO.Achievo.Models
{
    using Microsoft.Maui.Graphics;
    public class ArticlesSection
    {
        public string Content { get; set; }
        public ImageSource ImageURL { get; set; } = "";

    }
}
