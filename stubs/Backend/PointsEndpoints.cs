// Stand-in for the programme's server (stubs/Backend): points and rewards. The summary and the
// statements are sums and lists of the user's transactions; pending points are what claims waiting
// for a decision would earn. The catalogue is reached through a single-sign-on session handed out
// here, and "most redeemed" counts the redemptions. Profile pictures live here too.
using System.Globalization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Achievo.Backend;

public static class PointsEndpoints
{
    public static void Map(WebApplication app, Store store)
    {
        app.MapGet("/api/points/summary", (HttpContext ctx) => store.Authed(ctx, user =>
        {
            var mine = store.TransactionsOf(user.Id).ToList();
            var startOfMonth = new DateTime(store.Now.Year, store.Now.Month, 1, 0, 0, 0, DateTimeKind.Utc);
            return Api.Json(new
            {
                accountId = "ACC-" + user.Id[..8].ToUpperInvariant(),
                beginningBalance = store.Balance(user.Id, startOfMonth),
                endingBalance = store.Balance(user.Id),
                pendingBalance = store.PendingPoints(user.Id),
                totalAdjusted = mine.Where(t => Is(t, "adjusted")).Sum(t => t.Points),
                totalEarned = mine.Where(t => Is(t, "earned")).Sum(t => t.Points),
                totalRedeemed = mine.Where(t => Is(t, "redeemed")).Sum(t => Math.Abs(t.Points)),
            });
        }));

        app.MapGet("/api/points/statement/earned", (HttpContext ctx) => store.Authed(ctx, user =>
            Statement(ctx, store, user, t => Is(t, "earned") || Is(t, "adjusted"))));

        app.MapGet("/api/points/statement/redeemed", (HttpContext ctx) => store.Authed(ctx, user =>
            Statement(ctx, store, user, t => Is(t, "redeemed"))));

        // RedeemPointsTemplate: a catalogue session for this user; the app posts it to redirectUrl.
        app.MapGet("/api/redemption/catalogue-sso", (HttpContext ctx) => store.Authed(ctx, user =>
        {
            if (!store.Data.Settings.EnableMerchandise)
            {
                return Api.Forbidden("The rewards catalogue is not enabled for this programme.");
            }
            string session = Store.RandomToken();
            store.CatalogueSessions[session] = user.Id;
            return Api.Json(new { redirectUrl = store.BaseUrl + "/catalogue/sso", sessionID = session });
        }));

        app.MapGet("/api/redemption/most-redeemed", (HttpContext ctx) => store.Authed(ctx, user =>
        {
            int count = int.TryParse(Api.Query(ctx, "count"), out int n) && n > 0 ? n : 10;
            var redemptions = store.Data.Transactions.Where(t => Is(t, "redeemed") && t.CatalogueItemId != null).ToList();
            var items = store.Data.Catalogue
                .Select(c => (Item: c, Times: redemptions.Count(r => r.CatalogueItemId == c.Id)))
                .Where(x => x.Times > 0)
                .OrderByDescending(x => x.Times).ThenBy(x => x.Item.Points)
                .Take(count);
            return Api.Json(items.Select(x => new
            {
                programId = store.Data.Settings.ProgramNumber,
                pointRange = Range(x.Item.Points),
                id = x.Item.Id,
                name = x.Item.Name,
                description = x.Item.Description,
                primaryImageUrl = ContentEndpoints.ImageUrl(store, x.Item.ImageToken),
                pointValue = x.Item.Points,
                productUrl = (string)null,
                points = x.Item.Points,
                timesRedeemed = x.Times,
            }));
        }));

        app.MapGet("/api/users/{id}/profile-picture", (HttpContext ctx, string id) => store.Authed(ctx, user =>
        {
            var other = store.UserById(id);
            return other == null ? Api.NotFound($"No user has the id '{id}'.") : Api.Json(Picture(other));
        }));

        app.MapGet("/api/profile/picture", (HttpContext ctx) => store.Authed(ctx, user => Api.Json(Picture(user))));

        app.MapPost("/api/profile/picture", async (HttpContext ctx) =>
        {
            byte[] bytes;
            using (var memory = new MemoryStream())
            {
                await ctx.Request.Body.CopyToAsync(memory);
                bytes = memory.ToArray();
            }
            return store.Authed(ctx, user =>
            {
                if (bytes.Length == 0)
                {
                    return Api.Invalid("No picture was sent.");
                }
                if (bytes.Length > 2 * 1024 * 1024)
                {
                    return Api.Invalid("The picture must be smaller than 2 MB.", "accounts.ProfilePictureSize");
                }
                user.ProfileImage = Convert.ToBase64String(bytes);
                user.ProfileImageType = Sniff(bytes);
                return Api.Json(new { success = true, bytes = bytes.Length, profileImage = DataUrl(user) });
            });
        });
    }

    private static bool Is(TransactionRecord t, string type) => string.Equals(t.Type, type, StringComparison.OrdinalIgnoreCase);

    private static IResult Statement(HttpContext ctx, Store store, UserRecord user, Func<TransactionRecord, bool> which)
    {
        var from = Api.ParseDate(Api.Query(ctx, "fromDate"));
        var to = Api.ParseDate(Api.Query(ctx, "toDate"));
        string promotionId = Api.Query(ctx, "promotionId");
        var items = store.TransactionsOf(user.Id).Where(which)
            .Where(t => from == null || t.Date >= from.Value)
            .Where(t => to == null || t.Date <= (to.Value.TimeOfDay == TimeSpan.Zero ? to.Value.AddDays(1).AddTicks(-1) : to.Value))
            .Where(t => promotionId == null || string.Equals(t.PromotionId, promotionId, StringComparison.OrdinalIgnoreCase))
            .OrderByDescending(t => t.Date)
            .ToList();
        return Api.Json(new
        {
            totalNumberOfItems = items.Count,
            totalPoints = items.Sum(t => Math.Abs(t.Points) * (t.Points < 0 && !Is(t, "redeemed") ? -1 : 1)),
            items = items.Select(t => new
            {
                userId = t.UserId,
                date = t.Date,
                batchId = t.BatchId,
                description = t.Description,
                points = Is(t, "redeemed") ? Math.Abs(t.Points) : t.Points,
                promotionName = t.PromotionName,
                promotionId = t.PromotionId,
            }),
        });
    }

    private static string Range(int points) => points switch
    {
        < 500 => "0-499",
        < 1000 => "500-999",
        < 5000 => "1000-4999",
        _ => "5000+",
    };

    private static string DataUrl(UserRecord user) =>
        string.IsNullOrEmpty(user.ProfileImage) ? "" : $"data:{user.ProfileImageType};base64,{user.ProfileImage}";

    /// <summary>{"profileImage": "data:image/png;base64,..."}, or "" when the user has no picture.</summary>
    private static object Picture(UserRecord user) => new { profileImage = DataUrl(user), userId = user.Id };

    private static string Sniff(byte[] bytes) =>
        bytes.Length > 3 && bytes[0] == 0x89 && bytes[1] == 0x50 ? "image/png"
        : bytes.Length > 2 && bytes[0] == 0xFF && bytes[1] == 0xD8 ? "image/jpeg"
        : "application/octet-stream";
}
