/*
 * Wraps one string of CMS content, which stays null until it is set.
 */
namespace ALNERIO.Achievo.Models
{
    public class CMSContent
    {
        public string cmsContent { get; set; }
    }
}
