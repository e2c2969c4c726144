/*
 * Pairs a redirect URL with the data to post, both kept as plain strings.
 */
namespace ALNERIO.Achievo.Models
{
    public class ExperienceRedirect
    {
        public string url { get; set; }
        public string postData { get; set; }
    }
}
