/*
 * Describes a hub page reply as a tree: HubPageData holds Components, each Component wraps one
 * DataList, and each DataList holds Articles plus switches for the thumbnail, title, teaser, date
 * and category.
 */
namespace ALNERIO.Achievo.Models
{
    public class HubPageData
    {
        /// <summary>
        /// No member in these types has an initializer, so any list or string the JSON omits is
        /// null, not empty.
        /// </summary>
        public string Id { get; set; }
        public string Title { get; set; }
        public List<Component> Components { get; set; }
    }
    public class Article
    {
        public string Id { get; set; }
        public DateTime ArticleDate { get; set; }
        public string Title { get; set; }
        public string TeaserText { get; set; }
        public string TeaserImage { get; set; }
        /// <summary>
        /// Kept as a raw string; any JSON inside it is not parsed by this model.
        /// </summary>
        public string AttributeJson { get; set; }
        public string TeaserImageToken { get; set; }
        public List<object> Categories { get; set; }
    }

    public class Component
    {
        public string Id { get; set; }
        public string Type { get; set; }
        public DataList Data { get; set; }
        public int DisplayOrder { get; set; }
        public int GroupId { get; set; }
    }

    public class DataList
    {
        public string Id { get; set; }
        public List<string> DisplayType { get; set; }
        public bool ShowThumbnailImage { get; set; }
        public bool ShowTitle { get; set; }
        public bool ShowTeaser { get; set; }
        public bool ShowArticleDate { get; set; }
        public bool HideCategory { get; set; }
        public string messageType { get; set; }
        public List<Article> Articles { get; set; }
        public List<object> Categories { get; set; }
    }


}
