/*
 * Drives the phone app through scripted step strings against a fresh backend, then checks the
 * printed screen transcript and the backend store. Each test starts its own server with
 * BackendServer.StartAsync and disposes it through await using. It runs Phone.Run over a new data
 * directory, so no cached state carries over between tests. Steps joins the sign-in, an optional
 * shared navigation prefix and the test's own steps in that order. Later steps only make sense if
 * earlier ones left the app on the expected page. Assertions often slice the transcript between
 * echoed markers such as "> tap 11" so that only one screen's output can satisfy them.
 */
using System.Globalization;
using Achievo.Backend;
using Xunit;

namespace Achievo.Tests;

/// <summary>
/// Coupon scanning and sales claims: dealer selection, the scan page, coupon
/// history, and sales claims with their challenge and resolution; each run from the start command
/// against the server stand-in.
/// </summary>
public class CouponTests
{
    /// <summary>Home's claim drawer, Scan Coupon, then state, dealer, product, profile and thickness.</summary>
    private static readonly string[] ToScanPage =
    {
        "tap 22", "tap 29", "pick 4 Karnataka", "tap 7", "pick 8 Wall Panel", "pick 10 Flat", "pick 12 0.50 mm", "tap 13",
    };

    /// <summary>
    /// Flattens the given step sequences in argument order; with no arguments it yields an empty
    /// array. For example, Steps(Phone.SignIn, ToScanPage, extra) runs the sign-in, then the
    /// navigation to the scan page, then extra.
    /// </summary>
    private static string[] Steps(params IEnumerable<string>[] parts) => parts.SelectMany(p => p).ToArray();

    /// <summary>
    /// The sign-in steps with the given user and password substituted into the two typed fields.
    /// Used where a test must act as a second user.
    /// </summary>
    private static string[] SignIn(string user, string password) =>
        new[] { "tap 4", "type 2 ACHIEVO", "tap 3", $"type 2 {user}", $"type 4 {password}", "tap 6" };

    [Fact]
    public async Task DealerSelectionCascadesFromStateToThicknessAndOpensTheScanPage()
    {
        // One server per test, disposed when the test ends, so store changes made by one test
        // never reach another.
        await using var server = await BackendServer.StartAsync();
        var output = Phone.Run(Phone.NewDataDirectory(), server.InstanceFetchUrl, Steps(Phone.SignIn, new[]
        {
            "tap 22", "tap 29", "pick 4 Maharashtra", "type 6 pune", "tap 7", "pick 8 Roofing Sheet", "pick 10 Trapezoidal", "pick 12 0.45 mm", "tap 13",
        }));

        Assert.Contains("item     Sai Tiles and Sanitary", output);
        // The dealer search entry shows the chosen dealer quoted, while the list shown earlier
        // contained a different dealer.
        Assert.Contains("entry    \"Pune Ceramic House\" (Search Dealer)", output);
        Assert.Contains("picker   (Select Profile) [Tile Profile | Trapezoidal]", output);
        Assert.Contains("picker   (Select Thickness) [0.45 mm]", output);
        Assert.Contains("Your selected dealer is: \"Pune Ceramic House\"", output);
        // LastScreen is the final screen block, so this checks where navigation ended rather than
        // that the page appeared at some point.
        Assert.Contains("== ScanCouponPage", Phone.LastScreen(output));
    }

    [Fact]
    public async Task ScannedAndTypedCouponsShowTheirResultsAndDoneShowsTheEarnedPoints()
    {
        await using var server = await BackendServer.StartAsync();
        // Two scanned codes, then one code typed by hand, then Done; the wait lets the submission
        // and the popup finish before the run ends.
        var output = Phone.Run(Phone.NewDataDirectory(), server.InstanceFetchUrl, Steps(Phone.SignIn, ToScanPage, new[]
        {
            "scan ACH-1001", "scan ACH-0999", "tap 2", "type 4 NOPE-1", "tap 5", "tap 8", "tap 17", "wait 300",
        }));

        // Each code gets a row of code, result and points; a rejected or unknown code scores 0.
        Assert.Contains("item     ACH-1001 | Used | 50", output);
        Assert.Contains("item     ACH-0999 | Coupon is already redeemed | 0", output);
        Assert.Contains("item     NOPE-1 | Invalid | 0", output);
        var popup = Phone.LastScreen(output);
        Assert.Contains("+ popup EarnedPointsShowPopup]", popup);
        // ReplaceLineEndings makes the two-line match independent of the platform's newline.
        Assert.Contains("label    You earned\n  4 label    50", popup.ReplaceLineEndings("\n"));
        // Single fails unless exactly one dealer submission was stored; it holds the accepted code
        // but not the invalid one.
        var submission = Assert.Single(server.Store.DealerSubmissions);
        Assert.Equal("Bengaluru Tile Mart", submission.DealerName);
        Assert.Contains("ACH-1001", submission.Coupons);
        Assert.DoesNotContain("NOPE-1", submission.Coupons);
    }

    [Fact]
    public async Task CouponHistoryGroupsTodaysClaimsWithTheYearChartAndOpensScanOrInvoice()
    {
        await using var server = await BackendServer.StartAsync();
        var output = Phone.Run(Phone.NewDataDirectory(), server.InstanceFetchUrl, Steps(Phone.SignIn, ToScanPage, new[]
        {
            "scan ACH-1002", "tap 10", "wait 300", "tap 1", "tap 3", "back", "tap 4",
        }));

        // Starts at the first history screen so that output from earlier screens cannot satisfy
        // the assertions below.
        var history = output[output.IndexOf("== CouponHistoryContentPage", StringComparison.Ordinal)..];
        // Today's group label uses the "dd MMM" format of the local clock.
        Assert.Contains($"group    {DateTime.Now:dd MMM} | Total 1", history);
        Assert.Contains("item     ACH-1002 | 80 | prod-002 | Used", history);
        // The expected bar value comes from the store itself: Used claims in the current year and
        // month. This keeps the assertion valid whatever the seed data holds.
        int usedThisMonth = server.Store.CouponClaims.Count(c => c.Status == "Used" && c.ClaimedUtc.Year == DateTime.Now.Year && c.ClaimedUtc.Month == DateTime.Now.Month);
        Assert.Contains($"chart    BarChart ", history);
        // MonthNames is indexed from zero, so month 3 reads index 2.
        Assert.Contains($"{Api.MonthNames[DateTime.Now.Month - 1]} {usedThisMonth}", history);
        // The breadcrumb records the return from history to the scan page before the invoice page
        // is opened.
        Assert.Contains("ScanCouponPage > CouponHistoryContentPage > ScanCouponPage]", history);
        Assert.Contains("== AddInvoicePage  [", Phone.LastScreen(output));
    }

    [Fact]
    public async Task OfflineCouponHistoryShowsOnlyTheYearAndFiltersFetchedBefore()
    {
        await using var server = await BackendServer.StartAsync();
        // The picks alternate between last year and this year, so the app fetches and caches a
        // chart for each before going offline.
        int year = DateTime.Now.Year;
        var output = Phone.Run(Phone.NewDataDirectory(), server.InstanceFetchUrl, Steps(Phone.SignIn, new[]
        {
            "tap 33", "tap 30", "wait 500", $"pick 8 {year - 1}", "wait 500", $"pick 8 {year}", "wait 500", $"pick 8 {year - 1}", "wait 500",
            "offline", $"pick 8 {year}", "wait 300", "tap 5", "tap 9", "tap 13", "wait 300",
        }));

        // Offline, the year's chart is the one fetched for that year, not the last year fetched.
        var offline = output[output.LastIndexOf("> offline", StringComparison.Ordinal)..];
        // Starts at the first online pick of the current year; the next line takes that screen's
        // chart line.
        var online = output[output.IndexOf($"> pick 8 {year}", StringComparison.Ordinal)..];
        var chart = online[online.IndexOf("chart ", StringComparison.Ordinal)..].Split('\n')[0];
        // Offline, after picking this year again, the final screen must show the chart fetched
        // online for this year, not last year's.
        Assert.Contains(chart, Phone.LastScreen(output));
        // The history was fetched without filters; filtered by status offline it is not shown as the result.
        Assert.Contains("Toast: The requested page has no offline cached to show in offline mode!", offline);
    }

    [Fact]
    public async Task UnclaimedSalesAreClaimedOneByOneOrByDateGroup()
    {
        await using var server = await BackendServer.StartAsync();
        // Opens the sales history, claims one sale, then claims a date group.
        var output = Phone.Run(Phone.NewDataDirectory(), server.InstanceFetchUrl, Steps(Phone.SignIn, new[]
        {
            "tap 4", "tap 13", "tap 11", "tap 26", "tap 14", "tap 9",
        }));

        var sales = output[output.IndexOf("== SalesHistoryPage", StringComparison.Ordinal)..];
        // Cutting before "> tap 11" proves the sale was listed as unclaimed before any claim.
        Assert.Contains("DST-88103", sales[..sales.IndexOf("> tap 11", StringComparison.Ordinal)]);
        Assert.Contains("button   (disabled) Claim", sales);
        // The group label uses the date four days back in "dd MMM yyyy" format.
        Assert.Contains("group    " + DateTime.Today.AddDays(-4).ToString("dd MMM yyyy") + " | Selected 1 | Total 1", sales);
        // Splitting on the toast and subtracting one counts its occurrences: one for the single
        // claim and one for the group claim.
        Assert.Equal(2, sales.Split("Toast: Claim submitted successfully").Length - 1);
        var claimed = Phone.LastScreen(output);
        Assert.Contains("DST-88103", claimed);
        Assert.Contains("DST-88102", claimed);
        Assert.Contains("button   Challenge", claimed);
        // Both sales are Claimed in the store, taken in store order.
        Assert.Equal(new[] { "Claimed", "Claimed" }, server.Store.Data.Sales.Where(s => s.SaleId is "S-3002" or "S-3003").Select(s => s.Status));
    }

    [Fact]
    public async Task ChallengedSaleIsResolvedByTheResolvingAudience()
    {
        await using var server = await BackendServer.StartAsync();
        // The first run files a challenge with an empty reason and then with a real one. The
        // second run, as another user, must then see that reason and resolve it.
        var asha = Phone.Run(Phone.NewDataDirectory(), server.InstanceFetchUrl, Steps(Phone.SignIn, new[]
        {
            "tap 4", "tap 13", "tap 9", "tap 12", "tap 4", "type 2 I sold these tiles", "tap 4",
        }));
        var vikram = Phone.Run(Phone.NewDataDirectory(), server.InstanceFetchUrl, Steps(SignIn("vikram", "Vikram@1234"), new[]
        {
            "tap 4", "tap 13", "tap 9", "tap 12", "tap 11", "pick 8 Asha Rao", "type 9 Asha made the sale", "tap 11",
        }));

        Assert.Contains("Toast: Please enter a valid reason!", asha);
        Assert.Contains("Toast: Claim Challenge Success!", asha);
        Assert.Contains("label    I sold these tiles", vikram);
        // Resolving with an empty form is refused before the filled attempt succeeds.
        Assert.Contains("Toast: All fields are mandatory", vikram);
        Assert.Contains("Toast: Claim resolved successfully", vikram);
        Assert.Contains("== SalesHistoryPage", Phone.LastScreen(vikram));
        var sale = server.Store.Data.Sales.Single(s => s.SaleId == "S-3004");
        // The sale is Resolved and credited to the challenging user's store id, looked up by user
        // name.
        Assert.Equal(("Resolved", server.Store.FindUser("asha").Id), (sale.Status, sale.ClaimedBy));
    }

    [Fact]
    public async Task SalesFilterNarrowsTheListBySearchTermAndSaleDates()
    {
        await using var server = await BackendServer.StartAsync();
        // Two filter passes: a search term, then a sale-date range, each applied and checked on
        // its own.
        var output = Phone.Run(Phone.NewDataDirectory(), server.InstanceFetchUrl, Steps(Phone.SignIn, new[]
        {
            "tap 4", "tap 13", "tap 3", "type 4 DST-88102", "tap 19", "screen",
            "tap 3", "tap 13", $"type 18 {DateTime.Today.AddDays(-9):yyyy-MM-dd}", $"type 19 {DateTime.Today.AddDays(-5):yyyy-MM-dd}", "tap 21", "tap 9",
        }));

        // From the last "> screen" to the last "> tap 3": the list produced by the search filter
        // alone.
        var bySearch = output[output.LastIndexOf("> screen", StringComparison.Ordinal)..output.LastIndexOf("> tap 3", StringComparison.Ordinal)];
        Assert.Contains("DST-88102", bySearch);
        Assert.DoesNotContain("DST-88103", bySearch);
        // The date pass covers nine to five days ago; with today the 20th that is the 11th to the
        // 15th.
        var byDate = output[output.LastIndexOf("> tap 21", StringComparison.Ordinal)..output.LastIndexOf("> tap 9", StringComparison.Ordinal)];
        Assert.Contains("DST-88102", byDate);
        Assert.DoesNotContain("DST-88101", byDate);
        Assert.DoesNotContain("DST-88103", byDate);
        // After the final tap the screen lists a sale that neither filtered view was checked for.
        Assert.Contains("DST-88104", Phone.LastScreen(output));
    }

    [Fact]
    public async Task DealerSelectionNamesTheFirstMissingChoiceInScreenOrder()
    {
        await using var server = await BackendServer.StartAsync();
        // Continue is tapped before each choice is made, so each missing field is reported in
        // turn.
        var output = Phone.Run(Phone.NewDataDirectory(), server.InstanceFetchUrl, Steps(Phone.SignIn, new[]
        {
            "tap 22", "tap 29", "tap 13", "pick 4 Karnataka", "tap 14", "tap 7", "tap 13", "pick 8 Wall Panel", "tap 13", "pick 10 Flat", "tap 13",
        }));

        // Assert.Equal on the array checks both the order and the count of the alerts: exactly
        // five, one per field.
        var alerts = output.Split('\n').Where(l => l.StartsWith("[alert]")).ToArray();
        Assert.Equal(new[]
        {
            "[alert] State is mandatory [Ok]", "[alert] Dealer is mandatory [Ok]", "[alert] Product is mandatory [Ok]",
            "[alert] Profile is mandatory [Ok]", "[alert] Thickness is mandatory [Ok]",
        }, alerts);
        Assert.Contains("== DealerSelection", Phone.LastScreen(output));
    }

    [Fact]
    public async Task TypedCodesRefuseADuplicateAndAnEleventhCode()
    {
        await using var server = await BackendServer.StartAsync();
        // Zero-padded codes, so i = 1 gives "X01", each followed by the add tap. Skip(2) drops the
        // X01 pair because X01 is typed explicitly below, once plus a duplicate.
        var typing = Enumerable.Range(1, 11).SelectMany(i => new[] { $"type 4 X{i:00}", "tap 5" });
        var output = Phone.Run(Phone.NewDataDirectory(), server.InstanceFetchUrl, Steps(Phone.SignIn, ToScanPage, new[]
        {
            "tap 2", "type 4 X01", "tap 5", "type 4 X01", "tap 5",
        }, typing.Skip(2)));

        Assert.Contains("Toast: This coupon code has already been added", output);
        Assert.Contains("Toast: You can claim up to 8 coupons at a time", output);
        var screen = Phone.LastScreen(output);
        Assert.Contains("item     X10", screen);
        Assert.DoesNotContain("item     X11", screen);
        // Done is never tapped, so no typed code reaches the store.
        Assert.DoesNotContain(server.Store.CouponClaims, c => c.Code.StartsWith("X"));
    }

    [Fact]
    public async Task DoneWithoutADealerShowsTheServersReasonAndNoPopup()
    {
        await using var server = await BackendServer.StartAsync();
        // Scan Coupon without a dealer selection, one scanned code, then Done.
        var output = Phone.Run(Phone.NewDataDirectory(), server.InstanceFetchUrl, Steps(Phone.SignIn, new[]
        {
            "tap 22", "tap 30", "tap 3", "scan ACH-1003", "tap 10", "wait 300",
        }));

        Assert.Contains("item     ACH-1003 | Used | 30", output);
        // The server's reason appears as an alert, no popup follows, and nothing is stored.
        Assert.Contains("[alert] Please choose a dealer. [Ok]", output);
        Assert.DoesNotContain("EarnedPointsShowPopup", output);
        Assert.Empty(server.Store.DealerSubmissions);
    }

    [Fact]
    public async Task OldestMonthOfClaimInTheFilterCanBeChosen()
    {
        await using var server = await BackendServer.StartAsync();
        // Opens the invoice claim history's month filter, where the oldest month offered is five
        // months back.
        var output = Phone.Run(Phone.NewDataDirectory(), server.InstanceFetchUrl, Steps(Phone.SignIn, new[]
        {
            "tap 22", "tap 28", "tap 11", "tap 14", "tap 28",
        }));

        // The oldest button shows the month name and two-digit year in the current culture.
        Assert.Contains("14 button   " + DateTime.Now.AddMonths(-5).ToString("MMMM yy", CultureInfo.CurrentCulture), output);
        // Choosing that month raises no error line and the history page stays open.
        Assert.DoesNotContain("[error]", output);
        Assert.Contains("== InvoiceHistoryContentPage", Phone.LastScreen(output));
    }
}
