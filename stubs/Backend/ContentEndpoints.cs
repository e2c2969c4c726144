// Stand-in for the programme's server (stubs/Backend): content. The server-driven menu (filtered by
// the user's roles, labelled in every platform language), the global menu switches, the home
// configuration, CMS pages, message pages and their articles, FAQ pages, and the file library the
// pages' images come from.
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Achievo.Backend;

public static class ContentEndpoints
{
    public static void Map(WebApplication app, Store store)
    {
        app.MapGet("/api/menus", (HttpContext ctx) => store.Authed(ctx, user =>
            Api.Json(store.Data.Menus.Where(m => Visible(m, user)).OrderBy(m => m.SortOrder).Select(m => MenuJson(store, m, user, null)))));

        app.MapGet("/api/menus/global", (HttpContext ctx) => store.Authed(ctx, user =>
        {
            var s = store.Data.Settings;
            return Api.Json(new
            {
                cookies = true,
                termsOfUse = true,
                points = s.ShowPointBalanceInPlatform,
                changePassword = true,
                notificationPreference = true,
                pointStatement = s.ShowPointBalanceInPlatform,
                experience = s.EnableExperience,
                merchandise = s.EnableMerchandise,
                accessAdvice = false,
                securityQuestion = true,
                contactUs = !string.IsNullOrEmpty(s.SupportEmail) || !string.IsNullOrEmpty(s.SupportPhone),
                viewProfile = true,
                privacyPolicy = true,
            });
        }));

        app.MapGet("/api/config", (HttpContext ctx) => store.Authed(ctx, user => Api.Json(new
        {
            HubPageID = store.Data.Instance.HomeHubPageId,
            isGameEnabled = store.Data.Instance.IsGameEnabled ? "true" : "false",
            mostRedeemedDefaultId = store.Data.Catalogue.FirstOrDefault()?.Id ?? "",
            pointSummaryPageId = store.Data.Instance.PointSummaryPageId,
        })));

        app.MapGet("/api/cms/pages/{id}", (HttpContext ctx, string id) => store.Authed(ctx, user =>
        {
            var page = store.Data.CmsPages.FirstOrDefault(p => string.Equals(p.Id, id, StringComparison.OrdinalIgnoreCase));
            return page == null ? Api.NotFound($"No page has the id '{id}'.") : Api.Html(CmsHtml(store, page, user, Api.Query(ctx, "culture")));
        }));

        app.MapPost("/api/cms/file-library", async (HttpContext ctx) =>
        {
            var form = await Api.FormAsync(ctx);
            return store.Authed(ctx, user => FileResult(store, form.Get("token")?.Trim('"', ' ')));
        });

        // Article teasers and catalogue pictures are shown straight from their address, with no
        // token, so the images are served to anyone.
        app.MapGet("/api/cms/images/{token}", (HttpContext ctx, string token) => store.Open(ctx, _ => FileResult(store, token)));

        app.MapGet("/api/faq-pages/{id}/articles", (HttpContext ctx, string id) => store.Authed(ctx, user =>
        {
            var page = store.Data.FaqPages.FirstOrDefault(p => string.Equals(p.Id, id, StringComparison.OrdinalIgnoreCase));
            if (page == null)
            {
                return Api.NotFound($"No FAQ page has the id '{id}'.");
            }
            return Api.Json(page.Articles.OrderBy(a => a.ArticleDate).Select(a => new
            {
                id = a.Id,
                messagePageId = page.Id,
                articleDate = a.ArticleDate,
                title = a.Title,
                fullText = Fill(store, a.FullText, user),
                categoryIds = a.CategoryIds,
            }));
        }));

        // GetMessagePageArticle: a message page with its articles (banners, news, training).
        app.MapGet("/api/message-pages/{id}/articles", (HttpContext ctx, string id) => store.Authed(ctx, user =>
        {
            var page = MessagePage(store, id);
            if (page == null)
            {
                return Api.NotFound($"No message page has the id '{id}'.");
            }
            return Api.Json(MessagePageJson(store, page, user));
        }));

        app.MapGet("/api/message-pages/{pageId}/articles/{articleId}", (HttpContext ctx, string pageId, string articleId) => store.Authed(ctx, user =>
        {
            var article = MessagePage(store, pageId)?.Articles.FirstOrDefault(a => string.Equals(a.Id, articleId, StringComparison.OrdinalIgnoreCase));
            if (article == null)
            {
                return Api.NotFound("No such article.");
            }
            return Api.Json(new
            {
                id = article.Id,
                messagePageId = pageId,
                articleDate = article.ArticleDate,
                title = article.Title,
                teaserText = article.TeaserText,
                fullText = Fill(store, article.FullText, user),
            });
        }));
    }

    public static MessagePageRecord MessagePage(Store store, string id) =>
        store.Data.MessagePages.FirstOrDefault(p => string.Equals(p.Id, id, StringComparison.OrdinalIgnoreCase));

    public static object MessagePageJson(Store store, MessagePageRecord page, UserRecord user, string kind = null) => new
    {
        Id = page.Id,
        Name = page.Name,
        DisplayType = new[] { "carousel" },
        ShowThumbnailImage = true,
        ShowTitle = true,
        ShowTeaser = true,
        ShowArticleDate = true,
        HideCategory = false,
        messageType = kind ?? page.Name,
        Articles = page.Articles.OrderByDescending(a => a.ArticleDate).Select(a => ArticleJson(store, a, user)),
        Categories = page.Categories.Select(c => new { c.Id, c.Name }),
    };

    public static object ArticleJson(Store store, ArticleRecord a, UserRecord user) => new
    {
        Id = a.Id,
        ArticleDate = a.ArticleDate,
        Title = a.Title,
        TeaserText = a.TeaserText,
        TeaserImage = ImageUrl(store, a.TeaserImage),
        TeaserImageToken = a.TeaserImage,
        Description = a.TeaserText,
        AttributeJson = "{}",
        Categories = a.CategoryIds,
    };

    public static string ImageUrl(Store store, string token) =>
        string.IsNullOrEmpty(token) ? "" : $"{store.BaseUrl}/api/cms/images/{token}";

    /// <summary>A CMS page in the asked culture (or the user's, or the first), with the user's details filled in.</summary>
    public static string CmsHtml(Store store, CmsPageRecord page, UserRecord user, string culture)
    {
        string html = page.Html.FirstOrDefault(h => string.Equals(h.Key, culture, StringComparison.OrdinalIgnoreCase)).Value
            ?? page.Html.FirstOrDefault(h => string.Equals(h.Key, user?.Culture, StringComparison.OrdinalIgnoreCase)).Value
            ?? page.Html.Values.FirstOrDefault()
            ?? "";
        return Fill(store, html, user);
    }

    public static string Fill(Store store, string text, UserRecord user) =>
        (store.Expand(text) ?? "")
            .Replace("{firstName}", Api.Escape(user?.FirstName), StringComparison.Ordinal)
            .Replace("{balance}", user == null ? "" : store.Balance(user.Id).ToString(System.Globalization.CultureInfo.InvariantCulture), StringComparison.Ordinal)
            .Replace("{clientName}", Api.Escape(store.Data.Instance.ClientName), StringComparison.Ordinal)
            .Replace("{supportPhone}", Api.Escape(store.Data.Settings.SupportPhone), StringComparison.Ordinal)
            .Replace("{supportEmail}", Api.Escape(store.Data.Settings.SupportEmail), StringComparison.Ordinal);

    private static IResult FileResult(Store store, string token)
    {
        var file = store.Data.Files.FirstOrDefault(f => string.Equals(f.Token, token, StringComparison.OrdinalIgnoreCase));
        return file == null ? Api.NotFound($"No file has the token '{token}'.") : Results.Bytes(Images.Bytes(file), file.ContentType);
    }

    private static bool Visible(MenuRecord menu, UserRecord user) =>
        menu.Show && (menu.Roles.Count == 0 || menu.Roles.Any(user.Has));

    /// <summary>A menu entry as the app reads it; every platform language gets a label.</summary>
    private static object MenuJson(Store store, MenuRecord m, UserRecord user, string parentId)
    {
        var translations = new Dictionary<string, string>(m.Translations, StringComparer.Ordinal);
        foreach (var language in store.Data.Settings.PlatformLanguages)
        {
            translations.TryAdd(language.Culture, m.Name);
        }
        if (!string.IsNullOrEmpty(user.Culture))
        {
            translations.TryAdd(user.Culture, m.Name);
        }
        return new
        {
            id = m.Id,
            parentId,
            menuId = m.Id,
            url = store.Expand(m.Url),
            name = m.Name,
            iconName = m.Name,
            menuType = m.MenuType,
            sortOrder = m.SortOrder,
            show = m.Show,
            attributesJson = "{}",
            translations,
            children = m.Children.Where(c => Visible(c, user)).OrderBy(c => c.SortOrder).Select(c => MenuJson(store, c, user, m.Id)).ToArray(),
        };
    }
}
