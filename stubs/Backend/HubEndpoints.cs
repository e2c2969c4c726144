// Stand-in for the programme's server (stubs/Backend): the hub. A hub page lists its items (contests:
// promotions, GoalQuest, leagues, threshold awards, games, quizzes, CMS blocks; and message
// components: banners, news, training) with hasAccess worked out from each item's audience. A
// component asked for with its item gives that item's data for the signed-in user, computed from
// the sales credited to them (approved invoice lines and claimed sales).
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Achievo.Backend;

public static class HubEndpoints
{
    public static void Map(WebApplication app, Store store)
    {
        // HubDataServicePath: the page's items and its banner and news components (HubDatas, read
        // by the home carousels), and its training components with their articles (Components,
        // read by the training tab).
        app.MapGet("/api/hub/pages/{id}", (HttpContext ctx, string id) => store.Authed(ctx, user =>
        {
            var page = store.Data.HubPages.FirstOrDefault(p => string.Equals(p.Id, id, StringComparison.OrdinalIgnoreCase));
            if (page == null)
            {
                return Api.NotFound($"No hub page has the id '{id}'.");
            }
            return Api.Json(new
            {
                Id = page.Id,
                Title = page.Title,
                HubDatas = page.Groups.Where(g => g.Kind != "training").Select(g => new
                {
                    id = g.Id,
                    Items = g.Kind == "items"
                        ? g.Items.Select(i => ItemJson(store, i, user)).ToArray()
                        : new[] { MessageItemJson(store, g, user) },
                    enableCarousel = g.EnableCarousel,
                    errorMessage = (string)null,
                }),
                Components = page.Groups.Where(g => g.Kind == "training").Select(g => new
                {
                    Id = $"{page.Id}-{g.Id}",
                    Type = g.Kind,
                    DisplayOrder = g.Id,
                    GroupId = g.Id,
                    Data = ContentEndpoints.MessagePage(store, g.MessagePageId) is { } mp
                        ? ContentEndpoints.MessagePageJson(store, mp, user, g.Kind)
                        : null,
                }),
            });
        }));

        // GetHubPageComponents: one item's data; the item (as the hub page gave it) is posted as "item".
        app.MapPost("/api/hub/components/{id}", async (HttpContext ctx, string id) =>
        {
            var form = await Api.FormAsync(ctx);
            return store.Authed(ctx, user => Component(store, user, id, form.Get("item")));
        });

        app.MapGet("/api/hub/leagues/{id}", (HttpContext ctx, string id) => store.Authed(ctx, user =>
        {
            var promotion = PromotionEndpoints.Promotion(store, id);
            return promotion == null ? Api.NotFound($"No league has the id '{id}'.") : Api.Json(PromotionEndpoints.LeagueJson(store, promotion, user));
        }));

        app.MapGet("/api/hub/monthly-sales/{id}", (HttpContext ctx, string id) => store.Authed(ctx, user => Monthly(store, user, id)));
        app.MapGet("/api/charts/monthly-sales/{id}", (HttpContext ctx, string id) => store.Authed(ctx, user => Monthly(store, user, id)));
    }

    private static IResult Monthly(Store store, UserRecord user, string id)
    {
        var promotion = PromotionEndpoints.Promotion(store, id);
        if (promotion != null)
        {
            return Api.Json(PromotionEndpoints.MonthlySales(store, user, promotion.ProductIds, promotion.StartDate, promotion.EndDate));
        }
        var quest = PromotionEndpoints.GoalQuest(store, id);
        if (quest != null)
        {
            return Api.Json(PromotionEndpoints.MonthlySales(store, user, quest.ProductIds, quest.PromotionStartDate, quest.PromotionEndDate));
        }
        return Api.NotFound($"No promotion has the id '{id}'.");
    }

    private static IResult Component(Store store, UserRecord user, string id, string itemText)
    {
        JToken item = null;
        try
        {
            item = string.IsNullOrWhiteSpace(itemText) ? null : JToken.Parse(itemText);
        }
        catch (JsonException)
        {
            return Api.Invalid("The hub item is not valid JSON.");
        }
        string type = item?.Str("type")?.ToLowerInvariant();
        string target = item?.Node("selectedItem")?.Str("id") ?? id;
        var record = store.Data.HubPages.SelectMany(p => p.Groups).SelectMany(g => g.Items)
            .FirstOrDefault(i => string.Equals(i.TargetId, target, StringComparison.OrdinalIgnoreCase)
                && (type == null || string.Equals(i.Type, type, StringComparison.OrdinalIgnoreCase)));
        if (record != null && !store.InAudience(record.AudienceId, user.Id))
        {
            return Api.Forbidden("This item is not open to you.");
        }
        type ??= record?.Type?.ToLowerInvariant();
        switch (type)
        {
            case "promotion":
            {
                var promotion = PromotionEndpoints.Promotion(store, target);
                return promotion == null ? Api.NotFound("No such promotion.") : Api.Json(PromotionEndpoints.AotJson(store, promotion, user));
            }
            case "league":
            {
                var promotion = PromotionEndpoints.Promotion(store, target);
                return promotion == null ? Api.NotFound("No such league.") : Api.Json(PromotionEndpoints.LeagueJson(store, promotion, user));
            }
            case "goalquest":
            {
                var quest = PromotionEndpoints.GoalQuest(store, target);
                return quest == null ? Api.NotFound("No such GoalQuest.") : Api.Json(PromotionEndpoints.GoalQuestJson(store, quest, user));
            }
            case "cms":
            {
                var page = store.Data.CmsPages.FirstOrDefault(p => string.Equals(p.Id, target, StringComparison.OrdinalIgnoreCase));
                return page == null ? Api.NotFound("No such CMS block.") : Api.Json(new { cmsContent = ContentEndpoints.CmsHtml(store, page, user, user.Culture) });
            }
            case "message":
            case "banner":
            case "news":
            case "training":
            {
                var page = ContentEndpoints.MessagePage(store, target);
                return page == null ? Api.NotFound("No such message page.") : Api.Json(ContentEndpoints.MessagePageJson(store, page, user, item?.Str("messageType")));
            }
            case "mythresholdawards":
            {
                var page = store.Data.ThresholdPages.FirstOrDefault(p => string.Equals(p.Id, target, StringComparison.OrdinalIgnoreCase));
                var promotion = PromotionEndpoints.Promotion(store, page?.PromotionId);
                return promotion == null ? Api.NotFound("No such threshold award.") : Api.Json(new
                {
                    PromotionId = promotion.Id,
                    AttributeJson = PromotionEndpoints.AttributesJson(promotion),
                    StartDate = promotion.StartDate,
                    EndDate = promotion.EndDate,
                    Achievements = PromotionEndpoints.ThresholdAchievements(store, promotion, user),
                });
            }
            case "game":
            case "quiz":
            {
                var web = store.Data.WebItems.FirstOrDefault(w => string.Equals(w.Id, target, StringComparison.OrdinalIgnoreCase));
                return web == null ? Api.NotFound("No such game or quiz.") : Api.Json(new
                {
                    roomId = web.Id,
                    title = web.Title,
                    startDate = store.Now.Date,
                    endDate = store.Now.Date.AddDays(30),
                    maxEarnedPoints = 0,
                });
            }
            default:
                return Api.Invalid($"'{type}' is not a hub item type this page knows.");
        }
    }

    /// <summary>A hub item as the app reads and sends back (hubPageResponse.Item).</summary>
    public static object ItemJson(Store store, HubItemRecord i, UserRecord user)
    {
        var (name, start, end) = Describe(store, i);
        var displayName = new Dictionary<string, string>(i.DisplayName);
        displayName.TryAdd("en-GB", name);
        return new
        {
            id = i.Id,
            type = i.Type,
            typeId = i.TypeId,
            text = i.Text,
            hasAccess = store.InAudience(i.AudienceId, user.Id),
            selectedItem = new
            {
                id = i.TargetId,
                name,
                displayName = name,
                type = i.Type,
                snapshotEnabled = false,
                canDelete = false,
                StartDate = start,
                EndDate = end,
                permissions = new
                {
                    id = i.Id,
                    audienceIds = string.IsNullOrEmpty(i.AudienceId) ? new string[0] : new[] { i.AudienceId },
                },
                selectedColumns = i.SelectedColumns.Select(c => new { name = c }),
            },
            displayName,
            display = new[] { new { name = "title", selected = true }, new { name = "text", selected = true } },
            orderBy = new { id = "startDate", name = "Start date" },
            hide = new { name = "expired", selected = false },
            messageType = (string)null,
            redirectionLink = store.Expand(i.RedirectionLink),
            errorMessage = (string)null,
        };
    }

    private static object MessageItemJson(Store store, HubGroupRecord g, UserRecord user)
    {
        var page = ContentEndpoints.MessagePage(store, g.MessagePageId);
        string name = page?.Name ?? g.Kind;
        return new
        {
            id = $"{g.Kind}-{g.Id}",
            type = "message",
            typeId = 0,
            text = name,
            hasAccess = page != null,
            selectedItem = new
            {
                id = g.MessagePageId,
                name,
                displayName = name,
                type = "message",
                StartDate = store.Now.Date,
                EndDate = store.Now.Date.AddYears(1),
                permissions = new { id = g.MessagePageId, audienceIds = new string[0] },
                selectedColumns = new object[0],
            },
            displayName = new Dictionary<string, string> { ["en-GB"] = name },
            display = new[] { new { name = "title", selected = true } },
            orderBy = new { id = "articleDate", name = "Date" },
            hide = new { name = "expired", selected = false },
            messageType = g.Kind,
            redirectionLink = (string)null,
            errorMessage = (string)null,
        };
    }

    private static (string Name, DateTime Start, DateTime End) Describe(Store store, HubItemRecord i)
    {
        var promotion = PromotionEndpoints.Promotion(store, i.TargetId);
        if (promotion != null)
        {
            return (promotion.Name, promotion.StartDate, promotion.EndDate);
        }
        var quest = PromotionEndpoints.GoalQuest(store, i.TargetId);
        if (quest != null)
        {
            return (quest.DisplayName, quest.PromotionStartDate, quest.PromotionEndDate);
        }
        var threshold = store.Data.ThresholdPages.FirstOrDefault(p => string.Equals(p.Id, i.TargetId, StringComparison.OrdinalIgnoreCase));
        var thresholdPromotion = PromotionEndpoints.Promotion(store, threshold?.PromotionId);
        if (thresholdPromotion != null)
        {
            return (threshold.PageName, thresholdPromotion.StartDate, thresholdPromotion.EndDate);
        }
        var web = store.Data.WebItems.FirstOrDefault(w => string.Equals(w.Id, i.TargetId, StringComparison.OrdinalIgnoreCase));
        if (web != null)
        {
            return (web.Title, store.Now.Date, store.Now.Date.AddDays(30));
        }
        var cms = store.Data.CmsPages.FirstOrDefault(p => string.Equals(p.Id, i.TargetId, StringComparison.OrdinalIgnoreCase));
        return (cms?.Name ?? i.Text, store.Now.Date, store.Now.Date.AddYears(1));
    }
}
