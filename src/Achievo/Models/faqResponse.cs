/*
 * Groups FAQ reply types: page configs with a raw attributeJson string, and articles shaped like
 * FAQPageModel.FaqArticles. These articles hold categoryIds as a list of object and have no
 * visibility flag or web view source.
 */
namespace ALNERIO.Achievo.Models
{
    public class faqResponse
    {
        public class faqPageConfigs
        {
            public string? id { get; set; }
            public string? attributeJson { get; set; }
            public string? name { get; set; }
        }

        public class faqPageResponseModel
        {
            public string? id { get; set; }

            public string? messagePageId { get; set; }

            public DateTime articleDate { get; set; }

            public string? title { get; set; }

            public string? fullText { get; set; }

            public List<object>? categoryIds { get; set; }
        }
    }
}
