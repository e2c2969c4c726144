// Stand-in for the programme's server (stubs/Backend): the in-app notifications (list, detail, mark
// read, delete, unread count) and the notification preferences. The server adds notifications
// itself when claims are decided, passwords change and so on.
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Achievo.Backend;

public static class NotificationEndpoints
{
    public static void Map(WebApplication app, Store store)
    {
        app.MapGet("/api/notifications/unread-count", (HttpContext ctx) => store.Authed(ctx, user =>
            Api.Json(new { count = Mine(store, user).Count(n => !n.IsRead) })));

        app.MapGet("/api/notifications", (HttpContext ctx) => store.Authed(ctx, user =>
        {
            var mine = Mine(store, user).OrderByDescending(n => n.CreatedDate).ThenByDescending(n => n.Id).ToList();
            int count = int.TryParse(Api.Query(ctx, "count"), out int c) && c > 0 ? c : mine.Count;
            return Api.Json(new { totalNumberOfItems = mine.Count, items = mine.Take(count).Select(Json) });
        }));

        app.MapGet("/api/notifications/{id:int}", (HttpContext ctx, int id) => store.Authed(ctx, user =>
        {
            var n = Mine(store, user).FirstOrDefault(x => x.Id == id);
            return n == null ? Api.NotFound($"You have no notification {id}.") : Api.Json(Json(n));
        }));

        app.MapPut("/api/notifications/{id:int}/status", async (HttpContext ctx, int id) =>
        {
            var form = await Api.FormAsync(ctx);
            return store.Authed(ctx, user =>
            {
                var n = Mine(store, user).FirstOrDefault(x => x.Id == id);
                if (n == null)
                {
                    return Api.NotFound($"You have no notification {id}.");
                }
                string status = form.Get("status");
                n.IsRead = status == null || Api.IsTrue(status);
                return Api.Json(new { success = true, id = n.Id, isRead = n.IsRead, unread = Mine(store, user).Count(x => !x.IsRead) });
            });
        });

        app.MapDelete("/api/notifications/{id:int}", (HttpContext ctx, int id) => store.Authed(ctx, user =>
        {
            var n = Mine(store, user).FirstOrDefault(x => x.Id == id);
            if (n == null)
            {
                return Api.NotFound($"You have no notification {id}.");
            }
            n.Deleted = true;
            return Api.Json(new { success = true, id = n.Id, remaining = Mine(store, user).Count() });
        }));

        app.MapGet("/api/notification-preferences", (HttpContext ctx) => store.Authed(ctx, user => Api.Json(Preferences(user))));

        // UpdateNotificationPreference sends the channel ("email", "sms", "mobilePush"), the user
        // and the channel's new opt-in.
        app.MapPost("/api/notification-preferences", async (HttpContext ctx) =>
        {
            var form = await Api.FormAsync(ctx);
            return store.Authed(ctx, user =>
            {
                string userId = form.Get("userId");
                if (!string.IsNullOrEmpty(userId) && !string.Equals(userId, user.Id, StringComparison.OrdinalIgnoreCase))
                {
                    return Api.Forbidden("Preferences can only be changed for the signed-in user.");
                }
                bool optIn = Api.IsTrue(form.Get("optInStatus"));
                switch ((form.Get("type") ?? "").ToLowerInvariant())
                {
                    case "email":
                        user.EmailOptIn = optIn;
                        break;
                    case "sms":
                        user.SmsOptIn = optIn;
                        break;
                    case "mobilepush":
                        user.MobilePushOptIn = optIn;
                        break;
                    default:
                        return Api.Invalid("The preference type must be email, sms or mobilePush.");
                }
                return Api.Json(Preferences(user));
            });
        });
    }

    private static IEnumerable<NotificationRecord> Mine(Store store, UserRecord user) =>
        store.Data.Notifications.Where(n => !n.Deleted && string.Equals(n.UserId, user.Id, StringComparison.OrdinalIgnoreCase));

    private static object Json(NotificationRecord n) => new
    {
        userId = n.UserId,
        title = n.Title,
        id = n.Id,
        createdDate = n.CreatedDate,
        isRead = n.IsRead,
        message = n.Message,
    };

    private static object Preferences(UserRecord user) => new
    {
        key = user.Id,
        emailOptIn = user.EmailOptIn,
        smsOptIn = user.SmsOptIn,
        mobilePushOptIn = user.MobilePushOptIn,
    };
}
