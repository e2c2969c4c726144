// Stand-in for the programme's server (stubs/Backend): sales claims. Sales recorded for the programme
// start "Unclaimed"; a participant claims one as theirs (points for its units), another may
// challenge that claim with a reason, and a member of the resolving audience settles it for one of
// the two (the points follow the winner). Windows in days come from the claim configuration.
using System.Globalization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Achievo.Backend;

public static class SalesEndpoints
{
    public static void Map(WebApplication app, Store store)
    {
        app.MapGet("/api/sales-claims/{configId}/sales", (HttpContext ctx, string configId) => store.Authed(ctx, user =>
        {
            var config = store.ClaimConfig(configId);
            if (config == null || !config.IsSales)
            {
                return Api.NotFound($"No sales claim has the id '{configId}'.");
            }
            if (!store.InAudience(config.DisplayToAudienceId, user.Id))
            {
                return Api.Forbidden("This sales claim is not open to you.");
            }
            var from = Api.ParseDate(Api.Query(ctx, "salesStartDate"));
            var to = Api.ParseDate(Api.Query(ctx, "salesEndDate"));
            string search = Api.Query(ctx, "searchTerm");
            string status = Api.Query(ctx, "salesClaimStatus");
            var sales = store.Data.Sales
                .Where(s => string.Equals(s.ClaimConfigurationId, config.Id, StringComparison.OrdinalIgnoreCase))
                .Where(s => from == null || s.DateOfSale >= from.Value.Date)
                .Where(s => to == null || s.DateOfSale < to.Value.Date.AddDays(1))
                .Where(s => search == null || s.SaleId.Contains(search, StringComparison.OrdinalIgnoreCase)
                    || (s.InvoiceNumber ?? "").Contains(search, StringComparison.OrdinalIgnoreCase)
                    || (store.Product(s.ProductId)?.Name ?? "").Contains(search, StringComparison.OrdinalIgnoreCase))
                .Where(s => status == null || status.Split(',').Any(x => string.Equals(x.Trim(), s.Status, StringComparison.OrdinalIgnoreCase)))
                .OrderByDescending(s => s.DateOfSale)
                .ToList();
            int size = int.TryParse(Api.Query(ctx, "itemsPerPage"), out int n) && n > 0 ? n : 10;
            int page = int.TryParse(Api.Query(ctx, "pageNumber"), out int p) && p > 0 ? p : 1;
            return Api.Json(new
            {
                totalNumberOfItems = sales.Count,
                items = sales.Skip((page - 1) * size).Take(size).Select(s => SaleJson(store, config, s, user)),
            });
        }));

        // SalesResolveButton: who claimed and who challenged a sale. The app may send the two ids
        // in either order, so both are tried.
        app.MapGet("/api/sales-claims/{a}/sales/{b}", (HttpContext ctx, string a, string b) => store.Authed(ctx, user =>
        {
            var sale = Sale(store, a, b, out _);
            if (sale == null)
            {
                return Api.NotFound("No such sale.");
            }
            var claimant = store.UserById(sale.ClaimedBy);
            var challenger = store.UserById(sale.ChallengedBy);
            return Api.Json(new
            {
                saleId = sale.SaleId,
                claimStatus = Status(sale.Status),
                claimedByUserId = sale.ClaimedBy,
                claimedByUsername = claimant?.FullName ?? claimant?.Username,
                challengedByUserId = sale.ChallengedBy,
                challengedByUsername = challenger?.FullName ?? challenger?.Username,
                challengeReason = sale.ChallengeReason,
            });
        }));

        // SalesClaimSubmit: claim a sale, or (isChallenged) challenge someone else's claim on it.
        app.MapPost("/api/sales-claims/{a}/sales/{b}", async (HttpContext ctx, string a, string b) =>
        {
            var form = await Api.FormAsync(ctx);
            return store.Authed(ctx, user => ClaimOrChallenge(store, user, a, b, form));
        });

        app.MapPost("/api/sales-claims/{a}/sales/{b}/resolution", async (HttpContext ctx, string a, string b) =>
        {
            var form = await Api.FormAsync(ctx);
            return store.Authed(ctx, user => Resolve(store, user, a, b, form));
        });

        app.MapGet("/api/audiences/{audienceId}/members/{userId}", (HttpContext ctx, string audienceId, string userId) => store.Authed(ctx, user =>
        {
            bool member = store.Data.Audiences.Any(x => string.Equals(x.Id, audienceId, StringComparison.OrdinalIgnoreCase))
                && store.InAudience(audienceId, userId);
            return Results.Text(member ? "true" : "false", "application/json");
        }));

        app.MapGet("/api/charts/sales-claims/{year}", (HttpContext ctx, int year) => store.Authed(ctx, user =>
        {
            var mine = store.Data.Sales.Where(s => s.ClaimedBy == user.Id && s.Status is "Claimed" or "Challenged" or "Resolved"
                && s.DateOfSale.Year == year).ToList();
            return Api.Json(Enumerable.Range(1, 12).Select(m =>
            {
                var month = mine.Where(s => s.DateOfSale.Month == m).ToList();
                var settled = month.Where(s => s.Status is "Claimed" or "Resolved").ToList();
                return new
                {
                    month = Api.MonthNames[m - 1],
                    year = year.ToString(CultureInfo.InvariantCulture),
                    valueClaimed = month.Sum(s => s.Value),
                    valueApproved = settled.Sum(s => s.Value),
                    quantityClaimed = month.Sum(s => s.Quantity),
                    quantityApproved = settled.Sum(s => s.Quantity),
                };
            }));
        }));
    }

    /// <summary>ResolveClaimSubmission: a resolver gives a challenged sale to the claimant or the challenger.</summary>
    public static IResult Resolve(Store store, UserRecord user, string a, string b, Dictionary<string, string> form)
    {
        var sale = Sale(store, a, b, out var config);
        if (sale == null)
        {
            return Api.NotFound("No such sale.");
        }
        if (!store.InAudience(config?.ResolvingAudienceId, user.Id) || string.IsNullOrEmpty(config?.ResolvingAudienceId))
        {
            return Api.Forbidden("Only the resolving audience can settle a challenged sale.");
        }
        if (sale.Status != "Challenged")
        {
            return Api.Invalid("Only a challenged sale can be resolved.");
        }
        if (config.DaysAllowedToResolveClaim > 0 && sale.StatusChangedUtc.HasValue
            && store.Now > sale.StatusChangedUtc.Value.AddDays(config.DaysAllowedToResolveClaim))
        {
            return Api.Invalid("The time allowed to resolve this challenge has passed.");
        }
        string winner = form.Get("claimedByUser");
        if (!string.Equals(winner, sale.ClaimedBy, StringComparison.OrdinalIgnoreCase)
            && !string.Equals(winner, sale.ChallengedBy, StringComparison.OrdinalIgnoreCase))
        {
            return Api.Invalid("The sale can only go to the claimant or the challenger.");
        }
        string loser = string.Equals(winner, sale.ClaimedBy, StringComparison.OrdinalIgnoreCase) ? sale.ChallengedBy : sale.ClaimedBy;
        int points = SalePoints(store, sale);
        string product = store.Product(sale.ProductId)?.Name ?? sale.ProductId;
        if (!string.Equals(winner, sale.ClaimedBy, StringComparison.OrdinalIgnoreCase) && points > 0)
        {
            store.Post(sale.ClaimedBy, "adjusted", -points, $"Sale {sale.SaleId} ({product}) resolved to another participant");
            store.Post(winner, "earned", points, $"Sale {sale.SaleId} ({product}) resolved in your favour");
        }
        sale.ClaimedBy = store.UserById(winner).Id;
        sale.Status = "Resolved";
        sale.StatusChangedUtc = store.Now;
        sale.ResolveReason = form.Get("resolveReason");
        sale.ResolvedBy = user.Id;
        store.Notify(sale.ClaimedBy, "Sale resolved in your favour", $"Sale {sale.SaleId} ({product}) is yours: {sale.ResolveReason}");
        if (loser != null)
        {
            store.Notify(loser, "Sale resolved", $"Sale {sale.SaleId} ({product}) was given to another participant: {sale.ResolveReason}");
        }
        return Api.Json(new { success = true, saleId = sale.SaleId, status = "Resolved", claimedBy = sale.ClaimedBy }, 202);
    }

    private static IResult ClaimOrChallenge(Store store, UserRecord user, string a, string b, Dictionary<string, string> form)
    {
        var sale = Sale(store, a, b, out var config);
        if (sale == null)
        {
            return Api.NotFound("No such sale.");
        }
        if (!store.InAudience(config?.DisplayToAudienceId, user.Id))
        {
            return Api.Forbidden("This sales claim is not open to you.");
        }
        string product = store.Product(sale.ProductId)?.Name ?? sale.ProductId;
        if (Api.IsTrue(form.Get("isChallenged")))
        {
            string reason = form.Get("challengeReason")?.Trim();
            if (sale.Status != "Claimed")
            {
                return Api.Invalid("Only a claimed sale can be challenged.");
            }
            if (sale.ClaimedBy == user.Id)
            {
                return Api.Invalid("You cannot challenge your own claim.");
            }
            if (string.IsNullOrEmpty(reason))
            {
                return Api.Invalid("Please give a reason for the challenge.");
            }
            if (config.DaysAllowedToChallengeClaim > 0 && sale.ClaimedUtc.HasValue
                && store.Now > sale.ClaimedUtc.Value.AddDays(config.DaysAllowedToChallengeClaim))
            {
                return Api.Invalid("The time allowed to challenge this claim has passed.");
            }
            sale.Status = "Challenged";
            sale.ChallengedBy = user.Id;
            sale.ChallengeReason = reason;
            sale.StatusChangedUtc = store.Now;
            store.Notify(sale.ClaimedBy, "Your sales claim was challenged", $"{user.FullName} challenged your claim on sale {sale.SaleId} ({product}): {reason}");
            foreach (var resolver in store.AudienceMembers(config.ResolvingAudienceId).Where(u => u.Id != user.Id))
            {
                store.Notify(resolver.Id, "A sale needs resolving", $"Sale {sale.SaleId} ({product}) is claimed by two participants.");
            }
            return Api.Json(new { success = true, saleId = sale.SaleId, status = "Challenged" }, 202);
        }
        if (sale.Status != "Unclaimed")
        {
            return Api.Invalid("This sale has already been claimed.");
        }
        if (config.DaysAllowedToClaimSale > 0 && store.Now > sale.DateOfSale.AddDays(config.DaysAllowedToClaimSale))
        {
            return Api.Invalid("The time allowed to claim this sale has passed.");
        }
        sale.Status = "Claimed";
        sale.ClaimedBy = user.Id;
        sale.ClaimedUtc = store.Now;
        sale.StatusChangedUtc = store.Now;
        int points = SalePoints(store, sale);
        if (points > 0)
        {
            store.Post(user.Id, "earned", points, $"Sale {sale.SaleId}: {product} x {sale.Quantity}");
        }
        return Api.Json(new { success = true, saleId = sale.SaleId, status = "Claimed", points }, 202);
    }

    private static int SalePoints(Store store, SaleRecord sale) =>
        (store.Product(sale.ProductId)?.PointsPerUnit ?? 0) * Math.Max(0, sale.Quantity);

    private static SaleRecord Sale(Store store, string a, string b, out ClaimConfigRecord config)
    {
        foreach (var (configId, saleId) in new[] { (a, b), (b, a) })
        {
            var sale = store.Data.Sales.FirstOrDefault(s => string.Equals(s.SaleId, saleId, StringComparison.OrdinalIgnoreCase)
                && string.Equals(s.ClaimConfigurationId, configId, StringComparison.OrdinalIgnoreCase));
            if (sale != null)
            {
                config = store.ClaimConfig(configId);
                return sale;
            }
        }
        config = null;
        return null;
    }

    private static object Status(string name) => new
    {
        displayName = name,
        name,
        index = name switch { "Unclaimed" => 0, "Claimed" => 1, "Challenged" => 2, "Resolved" => 3, _ => 4 },
    };

    private static object SaleJson(Store store, ClaimConfigRecord config, SaleRecord s, UserRecord user)
    {
        var product = store.Product(s.ProductId);
        bool resolver = !string.IsNullOrEmpty(config.ResolvingAudienceId) && store.InAudience(config.ResolvingAudienceId, user.Id);
        bool claimable = s.Status == "Unclaimed" && (config.DaysAllowedToClaimSale <= 0 || store.Now <= s.DateOfSale.AddDays(config.DaysAllowedToClaimSale));
        bool challengeable = s.Status == "Claimed" && s.ClaimedBy != user.Id
            && (config.DaysAllowedToChallengeClaim <= 0 || !s.ClaimedUtc.HasValue || store.Now <= s.ClaimedUtc.Value.AddDays(config.DaysAllowedToChallengeClaim));
        return new
        {
            saleId = s.SaleId,
            valueAsString = s.Value.ToString("0.##", CultureInfo.InvariantCulture),
            claimStatus = Status(s.Status),
            dateOfStatusChange = s.StatusChangedUtc,
            attributes = new object[]
            {
                new { name = "Date of Sale", dataType = new { index = 1, displayName = "Date", name = "Date" }, valueAsString = s.DateOfSale.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture), valueAsDate = (DateTime?)s.DateOfSale, attributeLocation = (string)null },
                new { name = "Invoice Number", dataType = new { index = 0, displayName = "Text", name = "Text" }, valueAsString = s.InvoiceNumber, valueAsDate = (DateTime?)null, attributeLocation = (string)null },
                new { name = "Product", dataType = new { index = 0, displayName = "Text", name = "Text" }, valueAsString = product?.Name ?? s.ProductId, valueAsDate = (DateTime?)null, attributeLocation = (string)null },
                new { name = "SKU", dataType = new { index = 0, displayName = "Text", name = "Text" }, valueAsString = product?.ExternalIdentifier, valueAsDate = (DateTime?)null, attributeLocation = (string)null },
                new { name = "Quantity", dataType = new { index = 2, displayName = "integer", name = "integer" }, valueAsString = s.Quantity.ToString(CultureInfo.InvariantCulture), valueAsDate = (DateTime?)null, attributeLocation = (string)null },
                new { name = "Organisation", dataType = new { index = 0, displayName = "Text", name = "Text" }, valueAsString = store.Organisation(s.OrganisationCode)?.Name, valueAsDate = (DateTime?)null, attributeLocation = (string)null },
            },
            sellerId = s.ClaimedBy,
            orgin = s.OrganisationCode,
            productId = s.ProductId,
            lastClaimById = s.ClaimedBy,
            dateOfSale = s.DateOfSale,
            canBeClaimed = claimable,
            canBeChallenged = challengeable,
            canBeResolved = resolver && s.Status == "Challenged",
            isResolvingAudience = resolver,
            canBeApproved = false,
            claimedUserId = s.ClaimedBy,
            requiresApproval = config.ApproveClaims,
            challengedUser = store.UserById(s.ChallengedBy)?.FullName,
            approved = s.Status is "Claimed" or "Resolved",
            points = SalePoints(store, s),
        };
    }
}
