using Achievo.Backend;
using Xunit;

namespace Achievo.Tests;

/// <summary>
/// The home jobs, each run from the start command against the server stand-in: the dashboard, the
/// profile menu and its dispatcher, closing the first-login tour (SignInTests runs it to its end), the
/// language switch, the points summary, the points statement and redeem.
/// </summary>
public class HomeTests
{
    /// <summary>Signs asha in, then runs the commands on her home page.</summary>
    private static string OnHome(BackendServer server, params string[] commands) =>
        Phone.Run(Phone.NewDataDirectory(), server.InstanceFetchUrl, Phone.SignIn.Concat(commands).ToArray());

    /// <summary>
    /// Reads the user record from the store each call, so expectations follow its current data.
    /// </summary>
    private static UserRecord Asha(BackendServer server) => server.Store.FindUser("asha");

    /// <summary>What was printed from the last command <paramref name="from"/> up to the command <paramref name="to"/> after it.</summary>
    private static string Between(string output, string from, string to)
    {
        // LastIndexOf takes the last echo of from; the trailing newline keeps "tap 2" from
        // matching "tap 20".
        int start = output.LastIndexOf("> " + from + "\n", StringComparison.Ordinal);
        // The search for to starts just after from, so a later echo is found. Example:
        // Between(output, "screen", "tap 20") runs from "> screen" up to, but not including, ">
        // tap 20". A missing to gives -1 as the range end, and the slice throws.
        return output[start..output.IndexOf("> " + to + "\n", start + 1, StringComparison.Ordinal)];
    }

    [Fact]
    public async Task DashboardShowsBalanceHubNewsAndItsTabs()
    {
        await using var server = await BackendServer.StartAsync();
        var output = OnHome(server, "tap 33", "tap 4", "back", "tap 21", "tap 5", "tap 23", "tap 14", "tap 8", "tap 15", "tap 5");

        // tap 6 is not among this test's commands, so its echo comes from the sign-in script and
        // the slice is the home screen before the first home command.
        var home = Between(output, "tap 6", "tap 33");
        Assert.Contains("Hey Asha,", home);
        // The balance comes from the store, so the check holds whatever the seeded transactions
        // are.
        Assert.Contains("label    " + server.Store.Balance(Asha(server).Id), home);
        Assert.Contains("item     Monsoon GoalQuest", home);
        Assert.Contains("item     Top sellers of the month | See who leads the league.", home);
        Assert.Contains("tap      Invoice Claim", home);
        Assert.Contains("item     Steel Water Bottle | 300", output);
        Assert.Contains("item     Choosing the right grout | Epoxy or cement?", output);
        // The home screen printed after back must not offer a Next button.
        Assert.DoesNotContain("tap      Next", Between(output, "back", "tap 21"));
        var contests = Between(output, "tap 21", "tap 5");
        Assert.Contains("item     Spin the Wheel", contests);
        // No item may be printed as the raw text [].
        Assert.DoesNotContain("item     []", contests);
        Assert.Contains("item     Spin the Wheel", Between(output, "tap 15", "tap 5"));
        Assert.Contains("15   item     View All", Phone.LastScreen(output));
    }

    [Theory]
    [InlineData(false, false, false)]
    [InlineData(false, true, true)]
    public async Task RedeemButtonsShowWhenEitherCatalogueIsOn(bool merchandise, bool experience, bool shown)
    {
        await using var server = await BackendServer.StartAsync();
        // Settings are changed on the store before the run starts.
        server.Store.Data.Settings.EnableMerchandise = merchandise;
        server.Store.Data.Settings.EnableExperience = experience;
        var output = OnHome(server, "wait 500", "screen", "tap 7", "wait 500");

        // The trailing newline makes element 8 match only a label that is exactly Redeem.
        Assert.Equal(shown, output.Contains("  8 button   Redeem\n"));
        // tap 7 opens the points summary, whose Redeem Now button follows the same rule.
        Assert.Equal(shown, Phone.LastScreen(output).Contains("button   Redeem Now"));
    }

    [Fact]
    public async Task RedeemWithoutTheMerchandiseCatalogueReportsTheFailure()
    {
        await using var server = await BackendServer.StartAsync();
        server.Store.Data.Settings.EnableMerchandise = false;
        server.Store.Data.Settings.EnableExperience = true;
        var output = OnHome(server, "tap 8", "wait 1500");

        // With only experience on, Redeem is still shown, yet the tap fails and the server creates
        // no catalogue session.
        Assert.Contains("Toast: Redemption API Failed", output);
        Assert.Empty(server.Store.CatalogueSessions);
    }

    [Theory]
    [InlineData("2", true)]
    [InlineData("1", false)]
    public async Task UpdateAlertShowsOnlyForANewerStoreBuild(string storeVersion, bool alerted)
    {
        await using var server = await BackendServer.StartAsync();
        server.Store.Data.Settings.AndroidStoreVersion = storeVersion;
        var output = OnHome(server, "screen", "wait 500");

        // The store opens only once the alert is answered (any line answers it).
        var beforeAnswer = output[..output.IndexOf("> screen\n", StringComparison.Ordinal)];
        // Everything before the echo of screen was printed before that command was read, so the
        // alert appears there and the store link does not.
        Assert.Equal(alerted, beforeAnswer.Contains("[alert] Updated Version of app is available in the Play Store [Update App]"));
        Assert.DoesNotContain("[launcher]", beforeAnswer);
        // The store link opens only when an alert was shown and answered.
        Assert.Equal(alerted, output.Contains("[launcher] open https://play.google.com/store/apps/details"));
        // When alerted, the final screen lacks the home greeting; without the alert it shows it.
        Assert.Equal(!alerted, Phone.LastScreen(output).Contains("Hey Asha,"));
    }

    [Fact]
    public async Task ProfileMenuShowsTheMemberAndOpensServerEntries()
    {
        await using var server = await BackendServer.StartAsync();
        var asha = Asha(server);
        server.Store.Notify(asha.Id, "Bonus", "You earned a bonus.");
        // The expected unread count is computed after the extra notification is added, counting
        // ones neither read nor deleted.
        int unread = server.Store.Data.Notifications.Count(n => n.UserId == asha.Id && !n.IsRead && !n.Deleted);
        var output = OnHome(server, "tap 4", "wait 500", "screen", "tap 20", "wait 1000");

        var menu = Between(output, "screen", "tap 20");
        Assert.Contains("label    Asha Rao", menu);
        Assert.Contains("label    Gold", menu);
        Assert.Contains("label    " + server.Store.Balance(asha.Id), menu);
        // The trailing newline keeps a count of 3 from matching 30.
        Assert.Contains("  3 label    " + unread + "\n", menu);
        Assert.Contains("tap      Sales Claim", menu);
        Assert.Contains("== AboutUSContentPage", Phone.LastScreen(output));
        Assert.Contains("About Achievo Rewards", Phone.LastScreen(output));
    }

    /// <summary>The dispatcher routes by the entry's name first, then by its menu type.</summary>
    [Theory]
    [InlineData(12, "SalesHistoryPage")]
    [InlineData(15, "GoalquestPage")]
    [InlineData(16, "MyThresholdPage")]
    [InlineData(23, "FAQPage")]
    [InlineData(27, "PromotionsPage")]
    [InlineData(32, "SettingsPage")]
    [InlineData(33, "LoginPage  [LoginPage]")]
    public async Task ProfileMenuEntryOpensItsPage(int entry, string page)
    {
        await using var server = await BackendServer.StartAsync();
        // The wait after opening the menu lets the server's entries load before one is tapped.
        var output = OnHome(server, "tap 4", "wait 500", "tap " + entry, "wait 1500");

        // Entry 33 signs out, and the login page's path holds only itself.
        Assert.Contains("== " + page, Phone.LastScreen(output));
    }

    /// <summary>The home drawer shows the first four server entries and routes them through the same dispatcher.</summary>
    [Theory]
    [InlineData(27, "AddInvoicePage")]
    [InlineData(28, "InvoiceHistoryContentPage")]
    [InlineData(29, "DealerSelection")]
    [InlineData(30, "CouponHistoryContentPage")]
    public async Task HomeDrawerEntryOpensItsPage(int entry, string page)
    {
        await using var server = await BackendServer.StartAsync();
        // Entries 27 to 30 of the drawer are the four server entries, per the inline data.
        var output = OnHome(server, "tap 22", "tap " + entry, "wait 1500");

        Assert.Contains("== " + page, Phone.LastScreen(output));
    }

    [Fact]
    public async Task LanguageSwitchShowsTheHomeAndProfileMenuInTheChosenCulture()
    {
        await using var server = await BackendServer.StartAsync();
        var output = OnHome(server, "pick 3 French", "wait 1500", "screen", "tap 4", "wait 500", "pick 8 Hindi", "wait 1000");

        var french = Between(output, "screen", "tap 4");
        // The path ends HomePage > HomePage: after the switch a second home page sits on top of
        // the first.
        Assert.Contains("== HomePage  [GetStartedContentPage > LoginPageOrgCodeContentPage > LoginPage > HomePage > HomePage]", french);
        Assert.Contains("label    Votre solde de points", french);
        Assert.Contains("tap      Récompense", french);
        Assert.Contains("tap      Réclamation de facture", french);
        // Hindi is picked on the profile menu, so the last screen shows it in that language.
        Assert.Contains("label    आपके शेष अंक", Phone.LastScreen(output));
        Assert.Contains("tap      बिक्री दावा", Phone.LastScreen(output));
    }

    [Fact]
    public async Task PointsSummaryShowsTheTotalsAndOpensTheStatement()
    {
        await using var server = await BackendServer.StartAsync();
        var asha = Asha(server);
        var output = OnHome(server, "tap 7", "wait 300", "screen", "tap 4", "wait 1000");

        var popup = Between(output, "screen", "tap 4");
        Assert.Contains("== ProfileSummaryPopupPage", popup);
        Assert.Contains("label    " + server.Store.Balance(asha.Id), popup);
        // The redeemed total is the sum of the user's transactions of type redeemed in the store.
        Assert.Contains("label    " + server.Store.TransactionsOf(asha.Id).Where(t => t.Type == "redeemed").Sum(t => t.Points), popup);
        // The path shows the statement pushed directly over home.
        Assert.Contains("== PointsStatement  [GetStartedContentPage > LoginPageOrgCodeContentPage > LoginPage > HomePage > PointsStatement]", Phone.LastScreen(output));
    }

    [Fact]
    public async Task PointsStatementListsEarnedAndRedeemedAndFiltersByDate()
    {
        await using var server = await BackendServer.StartAsync();
        var mine = server.Store.TransactionsOf(Asha(server).Id).ToList();
        var redeemed = mine.Single(t => t.Type == "redeemed");
        // yyyy-MM-dd strings are typed into fields 16 and 17; using the redeemed day as both ends
        // brings that record back, while the day after finds none.
        string day = redeemed.Date.ToString("yyyy-MM-dd"), dayAfter = redeemed.Date.AddDays(1).ToString("yyyy-MM-dd");
        var output = OnHome(server, "tap 7", "tap 4", "wait 1000", "tap 2",
            "tap 4", "tap 15", "type 16 " + dayAfter, "type 17 " + dayAfter, "tap 1", "wait 1000", "screen",
            "tap 4", "tap 15", "type 16 " + day, "type 17 " + day, "tap 1", "wait 1000");

        // From tap 7 to tap 2 is the statement's first view, listing earned lines but not the
        // redeemed one.
        var earned = Between(output, "tap 7", "tap 2");
        // Each earned transaction must appear as points | description.
        Assert.All(mine.Where(t => t.Type == "earned"), t => Assert.Contains(t.Points + " | " + t.Description, earned));
        Assert.DoesNotContain(redeemed.Description, earned);
        var afterIt = Between(output, "screen", "tap 4");
        Assert.Contains("label    No Records found", afterIt);
        Assert.Contains("item     " + redeemed.Points + " | " + redeemed.Description, Phone.LastScreen(output));
    }

    [Fact]
    public async Task RedeemOpensTheCatalogueWithASessionForTheMember()
    {
        await using var server = await BackendServer.StartAsync();
        var output = OnHome(server, "tap 8", "wait 1500");

        // Exactly one catalogue session must exist, keyed by the value the page posts and holding
        // the member's id.
        var session = Assert.Single(server.Store.CatalogueSessions);
        Assert.Equal(Asha(server).Id, session.Value);
        var page = Phone.LastScreen(output);
        Assert.Contains("== RedeemWebviewPage", page);
        // The form posts to the catalogue sign-on address under the store's base URL.
        Assert.Contains($"action='{server.Store.BaseUrl}/catalogue/sso'", page);
        Assert.Contains($"value='{session.Key}'", page);
    }
}
