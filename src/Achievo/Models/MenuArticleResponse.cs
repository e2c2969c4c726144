/*
 * Shapes for the article menu payload: MenuArticlePageResponse pairs the article list with the
 * categories, and ArticleResponse carries one article's full text. Each article refers to
 * categories only through the strings in categoryIds; nothing here resolves them to
 * ArticleCategory objects.
 */
using MvvmHelpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Microsoft.Maui.Controls;

namespace ALNERIO.Achievo.Models
{
    public class MenuArticlePageResponse
    {
        public List<MenuArticles> menuArticles { get; set; }
        public List<ArticleCategory> articleCategories { get; set; }
    }

    public class MenuArticles
    {
        [JsonProperty("id")]
        public string id { get; set; }

        [JsonProperty("messagePageId")]
        public string messagePageId { get; set; }

        /// <summary>
        /// Non-nullable, so a missing key leaves DateTime's default value.
        /// </summary>
        [JsonProperty("articleDate")]
        public DateTime articleDate { get; set; }

        [JsonProperty("title")]
        public string title { get; set; }

        [JsonProperty("teaserText")]
        public string teaserText { get; set; }

        [JsonProperty("teaserImage")]
        public string teaserImage { get; set; }

        /// <summary>
        /// Holds a MAUI ImageSource next to the teaserImage string; nothing in this file fills one
        /// from the other.
        /// </summary>
        [JsonProperty("source")]
        public ImageSource source { get; set; }

        [JsonProperty("categoryIds")]
        public string[] categoryIds { get; set; }
    }

    public class ArticleCategory
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    public class ArticleResponse
    {

        public string fullText { get; set; }
    }


}
