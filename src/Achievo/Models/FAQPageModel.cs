/*
 * Groups FAQ article types: FaqArticles carries one article's fields and wraps its fullText for a
 * web view, while FaqResponse has no members.
 */
namespace ALNERIO.Achievo.Models
{
    public class FAQPageModel
    {
        public class FaqArticles
        {
            public string? id { get; set; }

            public string? messagePageId { get; set; }

            public DateTime articleDate { get; set; }

            public string? title { get; set; }

            public string? fullText { get; set; }

            public List<string>? categoryIds { get; set; }

            public bool isAnswerVisible { get; set; }

            /// <summary>
            /// Creates a new source on every read, so a change to fullText appears the next time
            /// this is read; a null fullText gives a source with null Html.
            /// </summary>
            public HtmlWebViewSource articleData 
            {
                get
                {
                    return new HtmlWebViewSource()
                    {
                        Html = fullText
                    };
                }  
            }
        }

        public class FaqResponse
        {
        }
    }
}
