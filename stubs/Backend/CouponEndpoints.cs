// Stand-in for the programme's server (stubs/Backend): coupon claims. A valid coupon code is accepted
// once, and its points go to the user who claims it; every attempt is kept for the history and the
// yearly chart. Before scanning, the app picks a state, a dealer, a product, its profile and
// thickness from the dealer catalogue, and afterwards sends them with the codes it claimed.
using System.Globalization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json.Linq;

namespace Achievo.Backend;

public static class CouponEndpoints
{
    public const string Used = "Used";

    public static void Map(WebApplication app, Store store)
    {
        app.MapPost("/api/coupon-claims", async (HttpContext ctx) =>
        {
            var body = await Api.JsonBodyAsync(ctx);
            return store.Authed(ctx, user => Claim(store, user, body));
        });

        app.MapPost("/api/coupon-claims/dealer-info", async (HttpContext ctx) =>
        {
            var body = await Api.JsonBodyAsync(ctx);
            return store.Authed(ctx, user => SubmitDealerInfo(store, user, body));
        });

        app.MapGet("/api/coupon-claims/history", (HttpContext ctx) => store.Authed(ctx, user =>
        {
            string status = Api.Query(ctx, "status");
            string code = Api.Query(ctx, "couponCode");
            string productId = Api.Query(ctx, "productId");
            var day = Api.ParseDate(Api.Query(ctx, "claimedDate"));
            var items = store.CouponClaims
                .Where(c => c.UserId == user.Id)
                .Where(c => status == null || status.Split(',').Any(s => string.Equals(s.Trim(), c.Status, StringComparison.OrdinalIgnoreCase)))
                .Where(c => code == null || c.Code.Contains(code, StringComparison.OrdinalIgnoreCase))
                .Where(c => productId == null || string.Equals(c.ProductId, productId, StringComparison.OrdinalIgnoreCase))
                .Where(c => day == null || c.ClaimedUtc.Date == day.Value.Date)
                .OrderByDescending(c => c.ClaimedUtc)
                .ToList();
            IEnumerable<CouponClaimRecord> page = items;
            if (int.TryParse(Api.Query(ctx, "itemsPerPage"), out int size) && size > 0)
            {
                int number = int.TryParse(Api.Query(ctx, "pageNumber"), out int n) && n > 0 ? n : 1;
                page = items.Skip((number - 1) * size).Take(size);
            }
            return Api.Json(new
            {
                totalNumberOfItems = items.Count,
                items = page.Select(c => new
                {
                    couponCode = c.Code,
                    productId = c.ProductId,
                    status = c.Status,
                    errorReason = c.ErrorReason,
                    claimedDate = c.ClaimedUtc,
                    points = c.Points,
                }),
            });
        }));

        app.MapGet("/api/charts/coupon-claims/{year}", (HttpContext ctx, int year) => store.Authed(ctx, user =>
        {
            var mine = store.CouponClaims.Where(c => c.UserId == user.Id && c.Status == Used && c.ClaimedUtc.Year == year).ToList();
            return Api.Json(Enumerable.Range(1, 12).Select(m => new
            {
                month = Api.MonthNames[m - 1],
                year = year.ToString(CultureInfo.InvariantCulture),
                claimedCount = mine.Count(c => c.ClaimedUtc.Month == m),
                points = mine.Where(c => c.ClaimedUtc.Month == m).Sum(c => c.Points),
            }));
        }));

        // ---------------------------------------------------------------- dealer catalogue

        app.MapPost("/api/dealers/states", async (HttpContext ctx) =>
        {
            var form = await Api.FormAsync(ctx);
            return store.Authed(ctx, user =>
            {
                string country = form.Get("code") ?? store.Data.Instance.CountryCode;
                return Api.Json(new
                {
                    state = store.Data.Dealers.States
                        .Where(s => string.Equals(s.Country, country, StringComparison.OrdinalIgnoreCase))
                        .Select(s => new { value = s.Value, name = s.Name }),
                });
            });
        });

        app.MapGet("/api/dealers/products", (HttpContext ctx) => store.Authed(ctx, user => Api.Json(new
        {
            productDetails = store.Data.Dealers.Products.Select(p => new { productId = p.ProductId, productDescription = p.Description }),
        })));

        app.MapGet("/api/dealers", (HttpContext ctx) => store.Authed(ctx, user =>
        {
            string state = Api.Query(ctx, "state");
            var states = store.Data.Dealers.States;
            var dealers = store.Data.Dealers.Dealers.Where(d => state == null
                || string.Equals(d.State, state, StringComparison.OrdinalIgnoreCase)
                || states.Any(s => string.Equals(s.Value, state, StringComparison.OrdinalIgnoreCase) && string.Equals(s.Name, d.State, StringComparison.OrdinalIgnoreCase)));
            return Api.Json(new { dealers = dealers.Select(d => new { dealerId = d.DealerId, dealerName = d.DealerName }) });
        }));

        app.MapGet("/api/dealers/product-profiles", (HttpContext ctx) => store.Authed(ctx, user =>
        {
            var product = DealerProduct(store, Api.Query(ctx, "product"));
            return Api.Json(new
            {
                productDetails = (product?.Profiles ?? new List<DealerProfileRecord>())
                    .Select(p => new { productId = p.ProductId, productDescription = p.Description }),
            });
        }));

        app.MapPost("/api/dealers/product-thicknesses", async (HttpContext ctx) =>
        {
            var form = await Api.FormAsync(ctx);
            return store.Authed(ctx, user =>
            {
                var profile = Profile(DealerProduct(store, form.Get("productName")), form.Get("productProfile"));
                return Api.Json(new
                {
                    productDetails = (profile?.Thicknesses ?? new List<DealerProfileRecord>())
                        .Select(p => new { productId = p.ProductId, productDescription = p.Description }),
                });
            });
        });
    }

    /// <summary>SubmitDealerInfo: the dealer, product and thickness the claimed coupons were sold through.</summary>
    public static IResult SubmitDealerInfo(Store store, UserRecord user, JToken body)
    {
        if (body == null)
        {
            return Api.Json(new { message = "The dealer details are missing." }, 400);
        }
        var dealerNode = body.Node("dealer");
        var dealer = store.Data.Dealers.Dealers.FirstOrDefault(d => string.Equals(d.DealerId, dealerNode?.Str("dealerId"), StringComparison.OrdinalIgnoreCase));
        if (dealer == null)
        {
            return Api.Json(new { message = "Please choose a dealer." }, 400);
        }
        var productNode = body.Node("product");
        var product = DealerProduct(store, productNode?.Str("productId")) ?? DealerProduct(store, productNode?.Str("productDescription"));
        if (product == null)
        {
            return Api.Json(new { message = "Please choose a product." }, 400);
        }
        var thicknessNode = body.Node("thickness");
        var codes = (body.Node("coupons") as JArray)?.Select(c => c.ToString().Trim()).Where(c => c.Length > 0)
            .Distinct(StringComparer.OrdinalIgnoreCase).ToList() ?? new List<string>();
        if (codes.Count == 0)
        {
            return Api.Json(new { message = "Claim at least one coupon before finishing." }, 400);
        }
        var claimed = store.CouponClaims.Where(c => c.UserId == user.Id && c.Status == Used
            && codes.Any(code => string.Equals(code, c.Code, StringComparison.OrdinalIgnoreCase))).ToList();
        if (claimed.Count == 0)
        {
            return Api.Json(new { message = "None of these coupons was claimed by you." }, 400);
        }
        var submission = new DealerSubmissionRecord
        {
            Id = Guid.NewGuid().ToString(),
            UserId = user.Id,
            DealerId = dealer.DealerId,
            DealerName = dealer.DealerName,
            ProductId = product.ProductId,
            ProductDescription = product.Description,
            ThicknessId = thicknessNode?.Str("productId"),
            Thickness = thicknessNode?.Str("productDescription"),
            Description = body.Str("productDescription"),
            Coupons = claimed.Select(c => c.Code).ToList(),
            Points = claimed.Sum(c => c.Points),
            SubmittedUtc = store.Now,
        };
        store.DealerSubmissions.Add(submission);
        return Api.Json(new
        {
            status = "success",
            message = $"{submission.Coupons.Count} coupon(s) recorded for {dealer.DealerName}.",
            submissionId = submission.Id,
            coupons = submission.Coupons,
            points = submission.Points,
        });
    }

    private static IResult Claim(Store store, UserRecord user, JToken body)
    {
        if (body?.Node("coupons") is not JArray list)
        {
            return Api.Invalid("No coupon codes were sent.");
        }
        string requestUser = body.Str("userId");
        if (!string.IsNullOrEmpty(requestUser) && !string.Equals(requestUser, user.Id, StringComparison.OrdinalIgnoreCase))
        {
            return Api.Forbidden("Coupons can only be claimed for the signed-in user.");
        }
        string submissionId = body.Str("submissionId");
        var results = new List<object>();
        foreach (string raw in list.Select(c => c.ToString()))
        {
            string code = raw.Trim();
            if (code.Length == 0)
            {
                continue;
            }
            // A queued claim sent again (offline sync) gets the answer it had the first time.
            var earlier = string.IsNullOrEmpty(submissionId) ? null : store.CouponClaims.FirstOrDefault(c =>
                c.UserId == user.Id && c.SubmissionId == submissionId && string.Equals(c.Code, code, StringComparison.OrdinalIgnoreCase));
            var record = earlier ?? Attempt(store, user, code, submissionId, body.Str("referenceId"));
            results.Add(new
            {
                productId = record.ProductId,
                couponId = record.Code,
                status = record.Status,
                points = record.Points,
                errorReason = record.ErrorReason,
            });
        }
        if (results.Count == 0)
        {
            return Api.Invalid("No coupon codes were sent.");
        }
        return Api.Json(new { claimResult = results, balance = store.Balance(user.Id) });
    }

    private static CouponClaimRecord Attempt(Store store, UserRecord user, string code, string submissionId, string referenceId)
    {
        var record = new CouponClaimRecord
        {
            UserId = user.Id,
            Code = code.ToUpperInvariant(),
            ClaimedUtc = store.Now,
            SubmissionId = submissionId,
            ReferenceId = referenceId,
        };
        var coupon = store.Data.Coupons.FirstOrDefault(c => string.Equals(c.Code, code, StringComparison.OrdinalIgnoreCase));
        if (coupon != null)
        {
            record.Code = coupon.Code;
            record.ProductId = coupon.ProductId;
        }
        string failure =
            coupon == null ? "Invalid"
            : coupon.ClaimedBy != null ? "Coupon is already redeemed"
            : !coupon.Active ? "Coupon inactive"
            : coupon.ValidFrom.HasValue && coupon.ValidFrom.Value > store.Now ? "Not yet active"
            : coupon.ValidTo.HasValue && coupon.ValidTo.Value < store.Now ? "Coupon expired"
            : null;
        if (failure != null)
        {
            record.Status = failure;
            record.ErrorReason = failure == "Invalid" ? "This code is not a coupon of the programme." : failure + ".";
        }
        else
        {
            coupon.ClaimedBy = user.Id;
            coupon.ClaimedUtc = store.Now;
            record.Status = Used;
            record.Points = coupon.Points;
            record.ErrorReason = "Coupon claim successful. Points will reflect in the account shortly.";
            var product = store.Product(coupon.ProductId);
            store.Post(user.Id, "earned", coupon.Points, $"Coupon {coupon.Code}" + (product == null ? "" : $" ({product.Name})"));
        }
        store.CouponClaims.Add(record);
        return record;
    }

    private static DealerProductRecord DealerProduct(Store store, string idOrDescription) =>
        string.IsNullOrEmpty(idOrDescription) ? null : store.Data.Dealers.Products.FirstOrDefault(p =>
            string.Equals(p.ProductId, idOrDescription, StringComparison.OrdinalIgnoreCase)
            || string.Equals(p.Description, idOrDescription, StringComparison.OrdinalIgnoreCase));

    private static DealerProfileRecord Profile(DealerProductRecord product, string idOrDescription) =>
        product == null || string.IsNullOrEmpty(idOrDescription) ? null : product.Profiles.FirstOrDefault(p =>
            string.Equals(p.ProductId, idOrDescription, StringComparison.OrdinalIgnoreCase)
            || string.Equals(p.Description, idOrDescription, StringComparison.OrdinalIgnoreCase));
}
