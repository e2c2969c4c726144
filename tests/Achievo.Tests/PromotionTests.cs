/*
 * Drives each promotion screen end to end: every test starts a fresh BackendServer, runs a command
 * script through Phone.Run in a new data directory and checks the printed screens. Most scripts
 * start with Phone.SignIn through AsAsha, while the manager tests start with SignInVikram. After
 * cuts out what one command printed, and Phone.LastScreen gives the final screen. Some tests
 * change server.Store.Data between runs, such as goal levels, selections or the selection end
 * date, and then run a new phone against the same server to see the change.
 */
using System.Text.RegularExpressions;
using Achievo.Backend;
using Xunit;

namespace Achievo.Tests;

/// <summary>
/// The promotion and engagement jobs (performance hub, GoalQuest, manager view, leaderboard,
/// threshold awards, web pages, the other promotion pages), each run from the start command
/// against the server stand-in. Asha's figures come from the seed: approved invoice lines only.
/// </summary>
public class PromotionTests
{
    /// <summary>From a first start to vikram's home page.</summary>
    private static readonly string[] SignInVikram =
    {
        "tap 4", "type 2 ACHIEVO", "tap 3", "type 2 vikram", "type 4 Vikram@1234", "tap 6",
    };

    /// <summary>
    /// Prepends the shared sign-in script so each test lists only the taps made after the home page
    /// opens.
    /// </summary>
    private static string[] AsAsha(params string[] commands) => Phone.SignIn.Concat(commands).ToArray();

    /// <summary>What was printed after the <paramref name="nth"/> command <paramref name="command"/>, up to the next command.</summary>
    private static string After(string output, string command, int nth = 1)
    {
        // Starts at -1 so the first search, made from start + 1, begins at index 0.
        var start = -1;
        // Each pass searches only past the previous match, so nth = 2 returns the second run of a
        // command that appears twice, as "tap 12" does in the hub test.
        for (var i = 0; i < nth; i++)
        {
            // The output echoes each command as "> command" on its own line; the trailing newline
            // keeps "tap 1" from matching "tap 12".
            start = output.IndexOf("> " + command + "\n", start + 1, StringComparison.Ordinal);
            // Fails the test with the command and count instead of slicing from -1 when the
            // command was never echoed.
            Assert.True(start >= 0, $"no command \"{command}\" ({nth}) in the output");
        }

        // The next prompt begins a newline-prefixed "> "; the search starts past this command's
        // own prompt. Example: in "> a\nx\n> b", command "a" gives start 0, end 5 and the slice ">
        // a\nx".
        var end = output.IndexOf("\n> ", start + 2, StringComparison.Ordinal);
        // With no later command the slice runs to the end of the output, which is how the last
        // command's screen is read.
        return end < 0 ? output[start..] : output[start..end];
    }

    /// <summary>
    /// The script visits the hub, reopens it, visits two child pages and finally opens the menu
    /// chart; each part is read back with After.
    /// </summary>
    [Fact]
    public async Task PerformanceHubShowsAchievedAgainstEachTargetAddsAnInvoiceOpensTheScanAndTheMenuShowsTheMonthlyChart()
    {
        // Each test owns its own server, so data changed by one test never reaches another.
        await using var server = await BackendServer.StartAsync();
        var output = Phone.Run(Phone.NewDataDirectory(), server.InstanceFetchUrl,
            AsAsha("tap 12", "wait 500", "tap 12", "back", "tap 11", "back", "back", "tap 4", "tap 17", "wait 500"));

        var hub = After(output, "wait 500");
        // The bracketed list is the navigation stack, from the first page of a fresh start to the
        // hub.
        Assert.Contains("== PerformanceHubPage  [GetStartedContentPage > LoginPageOrgCodeContentPage > LoginPage > HomePage > PerformanceHubPage]", hub);
        Assert.Contains("label    200\n", hub);
        // The target end date is expected to be exactly 30 days from today, formatted as dd MMM
        // yyyy.
        Assert.Contains($"  ({DateTime.Today.AddDays(30):dd MMM yyyy})", hub);
        Assert.Contains("label    30\n", hub);
        // 30 achieved of a 50 target gives 60% with 20 remaining.
        Assert.Contains("item     Level 1 Target: 50 | 60% | Achieved | 30 | Remaining | 20 | Reward Points | 500", hub);
        // The same 30 against a 200 target gives 15% with 170 remaining, so every level is
        // measured against the one achieved figure.
        Assert.Contains("item     Level 3 Target: 200 | 15% | Achieved | 30 | Remaining | 170 | Reward Points | 3000", hub);
        Assert.Contains("== AddInvoicePage", After(output, "tap 12", 2));
        Assert.Contains("== DealerSelection", After(output, "tap 11"));
        var monthly = Phone.LastScreen(output);
        Assert.Contains("label    SellXGetYLeague-Monthly Sales", monthly);
        // \b keeps 42 from matching inside a longer number in the chart line.
        Assert.Matches(@"chart    LineChart .*\b42\b", monthly);
        // The final screen must have finished loading, with no busy marker left.
        Assert.DoesNotContain("busy", monthly);
    }

    /// <summary>
    /// The first run picks a goal and reopens the page to see it kept; the second run moves the
    /// selection end date and checks the day count.
    /// </summary>
    [Fact]
    public async Task GoalQuestCountsTheDaysLeftAndKeepsTheChosenGoal()
    {
        await using var server = await BackendServer.StartAsync();
        var output = Phone.Run(Phone.NewDataDirectory(), server.InstanceFetchUrl,
            AsAsha("tap 13", "wait 500", "tap 13", "tap 17", "back", "tap 13", "wait 800", "tap 4"));

        var list = After(output, "wait 500");
        // Either 9 or 10 days is accepted; the label sits eight columns deeper on the next line.
        Assert.Matches(@"label    (9|10)\n +8 label    Days Left", list);
        Assert.Contains("item     Goal #2 | Goal Target | 90 | Minimum Qualifier | 20 | Reward Points | 800 | Select", list);
        var chosen = After(output, "tap 17");
        Assert.Contains("Toast: Goal Selected", chosen);
        // The regexes tie the goal name, its "Goal Target" label and the value 90 to consecutive
        // lines, so a 90 elsewhere on the screen would not match.
        Assert.Matches(@"label    Goal #2\n +\d+ label    Goal Target\n +\d+ label    90\b", chosen);
        Assert.Matches(@"label    Reward Points\n +\d+ label    800\b", chosen);
        var kept = After(output, "wait 800");
        Assert.Contains("label    Selected Goal", kept);
        Assert.Matches(@"label    Goal #2\n +\d+ label    Goal Target\n +\d+ label    90\b", kept);
        // The screen after the final tap does not show the selected-goal block.
        Assert.DoesNotContain("Selected Goal", Phone.LastScreen(output));

        // Two days and some hours ahead, on the other side of noon from now: still two days.
        var now = DateTime.Now;
        // Before noon, for example at 09:00, the end falls on day+2 at 12:00, which is 2 days 3
        // hours ahead. After noon, for example at 15:00, it falls on day+3 at 11:59:59, which is 2
        // days 20:59:59 ahead. Both cases must show 2.
        server.Store.Data.GoalQuests.Single().GoalSelectionEndDate = now.Hour < 12 ? now.Date.AddDays(2).AddHours(12) : now.Date.AddDays(3).AddSeconds(43199);
        // A new data directory makes the phone sign in again, so it fetches the changed date from
        // the server.
        output = Phone.Run(Phone.NewDataDirectory(), server.InstanceFetchUrl, AsAsha("tap 13", "wait 500"));
        Assert.Matches(@"label    2\n +8 label    Days Left", After(output, "wait 500"));
    }

    /// <summary>
    /// Reopening the page with the saved goal leaves Submit disabled, and tapping another goal
    /// enables it.
    /// </summary>
    [Fact]
    public async Task GoalQuestSubmitIsOffUntilAnotherGoalThanTheSavedOneIsPicked()
    {
        // Both runs share this server, so the changes made after the first run are seen by the
        // second.
        await using var server = await BackendServer.StartAsync();
        var output = Phone.Run(Phone.NewDataDirectory(), server.InstanceFetchUrl,
            AsAsha("tap 13", "wait 500", "tap 13", "tap 17", "tap 10", "tap 13", "screen", "tap 15"));

        // "screen" prints the current page; at that point the only goal marked is the one already
        // saved.
        Assert.Contains("button   (disabled) Submit", After(output, "screen"));
        // After "tap 15" the Submit button has no disabled marker.
        Assert.Matches(@"\d+ button   Submit", Phone.LastScreen(output));

        // Two goals with one target are marked together: submit refuses them and leaves no loading indicator.
        var goalQuest = server.Store.Data.GoalQuests.Single();
        // Copies one level's target onto another, so the two levels share a value.
        goalQuest.Levels[2].TargetIncrease = goalQuest.Levels[1].TargetIncrease;
        // Clearing the saved selections means the second run starts with no goal chosen for
        // anyone.
        goalQuest.Selections.Clear();
        output = Phone.Run(Phone.NewDataDirectory(), server.InstanceFetchUrl, AsAsha("tap 13", "wait 500", "tap 13", "tap 17"));
        Assert.Contains("Toast: Please select one goal", After(output, "tap 17"));
        // After the refusal, the final screen shows no loading marker.
        Assert.DoesNotContain("(loading", Phone.LastScreen(output));
    }

    /// <summary>
    /// The manager script opens the team view, then a summary and the download; the file lands in
    /// the phone's own data directory.
    /// </summary>
    [Fact]
    public async Task ManagerSeesTheTeamsGoalsAndDownloadsTheReportIntoDownloads()
    {
        await using var server = await BackendServer.StartAsync();
        // The data directory is kept in a variable because the downloaded file is read from it
        // afterwards.
        var data = Phone.NewDataDirectory();
        var output = Phone.Run(data, server.InstanceFetchUrl,
            SignInVikram.Concat(new[] { "tap 4", "tap 17", "wait 800", "tap 12", "tap 19" }).ToArray());

        var team = After(output, "wait 800");
        Assert.Contains("== GQManagerView", team);
        Assert.Contains("item     Rohan Iyer | Southgate Distributors | Goal #2 | 75", team);
        Assert.Contains("item     Goal #2 | 50% | Participant Selected Goal | 1", team);
        // The second view lists the goal with its participant count and percentage.
        Assert.Contains("item     Goal #2 | 1 | 50%", After(output, "tap 12"));
        Assert.Contains("Toast: File(s) downloaded!", output);
        // The file name carries the GoalQuest id, and the file lives under storage/Download in the
        // data directory.
        var report = File.ReadAllText(Path.Combine(data, "storage", "Download", "GoalQuest-gq-5e6f7a8b.csv"));
        // The row holds the 75 and 95 that the running-quest test shows for this participant as
        // 95/75.
        Assert.Contains("rohan,Rohan Iyer,Southgate Distributors,2,75,95,yes", report);
    }

    /// <summary>
    /// Moving the selection end date into the past and storing a selection directly puts the quest
    /// into its running phase without any goal being picked on the phone.
    /// </summary>
    [Fact]
    public async Task RunningGoalQuestShowsTheChosenGoalAndTheManagerSeesAchievedAgainstTargets()
    {
        await using var server = await BackendServer.StartAsync();
        var quest = server.Store.Data.GoalQuests.Single();
        quest.GoalSelectionEndDate = DateTime.Today.AddDays(-2);
        // Selections are keyed by user id, with the level id as the value.
        quest.Selections[server.Store.FindUser("asha").Id] = "gql-2-silver";
        // The user's own page and the manager's team page are read from two separate phone runs.
        var asha = Phone.Run(Phone.NewDataDirectory(), server.InstanceFetchUrl, AsAsha("tap 4", "tap 15", "wait 800"));
        var vikram = Phone.Run(Phone.NewDataDirectory(), server.InstanceFetchUrl,
            SignInVikram.Concat(new[] { "tap 4", "tap 17", "wait 800", "tap 28" }).ToArray());

        var goal = Phone.LastScreen(asha);
        Assert.Contains("== GoalquestPage  [GetStartedContentPage > LoginPageOrgCodeContentPage > LoginPage > HomePage > ProfileMenuPage > GoalquestPage]", goal);
        Assert.Contains("tap      Goal #2\n", goal);
        Assert.Matches(@"label    Your Target\n +\d+ label    90\b", goal);
        var team = After(vikram, "wait 800");
        // 137 = 42 + 95 achieved and 165 = 90 + 75 targeted across the two participants; 137 / 165
        // = 0.83, shown as 83%.
        Assert.Matches(@"label    137\n +\d+ label    /165\n +\d+ label    83%", team);
        // A goal nobody chose shows 0 of 0 as 0%.
        Assert.Contains("item     Goal #1 | 0% | Total Achieved | 0 | /0", team);
        Assert.Contains("item     Goal #2 | 83% | Total Achieved | 137 | /165", team);
        Assert.Contains("item     Asha Rao | Northwind Tiles | 42/90", team);
        Assert.Contains("item     Rohan Iyer | Southgate Distributors | 95/75", team);
        // The last screen reached by "tap 28" lists the goal with "1/ 2" in the exact spacing
        // asserted.
        Assert.Contains("item     Goal #2 | 1/ 2", Phone.LastScreen(vikram));
    }

    [Fact]
    public async Task LeaderboardRanksTheLeagueByApprovedValue()
    {
        await using var server = await BackendServer.StartAsync();
        var output = Phone.Run(Phone.NewDataDirectory(), server.InstanceFetchUrl, AsAsha("tap 14", "wait 500"));

        var board = Phone.LastScreen(output);
        Assert.Contains("== LeaderBoardPage", board);
        // Rows are numbered by rank, highest approved value first.
        Assert.Contains("item     1 | rohan | Southgate Distributors | 84400", board);
        Assert.Contains("item     2 | asha | Northwind Tiles | 31800", board);
        // A user with no approved lines still appears, with 0.
        Assert.Contains("item     3 | vikram | Northwind Tiles | 0", board);
    }

    /// <summary>
    /// The script taps a product row, opens the table popup, closes it and picks another product
    /// from the picker.
    /// </summary>
    [Fact]
    public async Task ThresholdAwardsShowThePointsOfTheBandReachedPerProductAndTheTable()
    {
        await using var server = await BackendServer.StartAsync();
        var output = Phone.Run(Phone.NewDataDirectory(), server.InstanceFetchUrl,
            AsAsha("tap 4", "tap 16", "wait 500", "tap 14", "tap 8", "back", "pick 7 Epoxy Grout 1kg"));

        var track = After(output, "wait 500");
        // Points Earned shows 100, the points of the 10–49 band, and 44 days remain.
        Assert.Contains("tap      Points Earned | 100 | Days Left | 44", track);
        Assert.Contains("item     Tile Adhesive 20kg | Min Units: | 10 | Max Units: | 49 | Points: 100 | 1 | 37 units away\n", track);
        var tapped = After(output, "tap 14");
        Assert.Contains("item     1 | 37 units away\n", tapped);
        // The two distances differ by 50 (87 − 37), the same gap as between the band maxima 99 and
        // 49.
        Assert.Contains("item     Tile Adhesive 20kg | Min Units: | 50 | Max Units: | 99 | Points: 300 | 2 | 87 units away\n", tapped);
        var table = After(output, "tap 8");
        Assert.Contains("== ThresholdTablePopup", table);
        Assert.Contains("item     Tile Adhesive 20kg | 50 | 99 | 300", table);
        // This row shows three columns where the adhesive row shows four.
        Assert.Contains("item     Epoxy Grout 1kg | 20 | 200", table);
        // After picking the grout product, the summary shows 0 points earned with the same 44 days
        // left.
        Assert.Contains("tap      Points Earned | 0 | Days Left | 44", Phone.LastScreen(output));
    }

    [Fact]
    public async Task GameQuizAndReportOpenTheirWebAddressesAndHandTheSessionToken()
    {
        await using var server = await BackendServer.StartAsync();
        // The report address carries a double slash after the base URL, and the assertions below
        // match it verbatim.
        var report = server.BaseUrl + "//reports/dashboards/sales-dashboard";
        // "go 2" sends the report address to the page's field before it is opened.
        var output = Phone.Run(Phone.NewDataDirectory(), server.InstanceFetchUrl,
            AsAsha("tap 4", "tap 19", "go 2 " + report, "back", "tap 18", "back", "back", "tap 15", "tap 11", "back", "tap 12"));

        Assert.Contains("== GamePage \"Reports\"", output);
        Assert.Contains("web      " + report, output);
        // An injected script sets the access_token cookie to a token of at least 20 word or dash
        // characters.
        Assert.Matches(@"\[web\] run .*document\.cookie = 'access_token = [\w-]{20,}'", output);
        // The user name is also passed to the web page, in JSON form.
        Assert.Contains("\"userName\":\"asha\"", output);
        Assert.Contains("web      " + server.BaseUrl + "//engage/gamearcade/index/g-spin-3e4f", output);
        Assert.Contains("web      " + server.BaseUrl + "/quizsurvey/quizandquestionnaire/index/q-tiles-7a8b", output);
        // The quiz page is the last one left open.
        Assert.Contains("web      " + server.BaseUrl + "/quizsurvey/quizandquestionnaire/index/q-tiles-7a8b", Phone.LastScreen(output));
    }

    [Fact]
    public async Task TheOtherPromotionPagesOpenFromTheMenuWithTheirData()
    {
        await using var server = await BackendServer.StartAsync();
        // Each menu page is opened and left with back, so every later tap starts from the same
        // menu.
        var output = Phone.Run(Phone.NewDataDirectory(), server.InstanceFetchUrl,
            AsAsha("tap 4", "tap 27", "pick 1 Progress Dashboard", "pick 1 Charts", "back",
                "tap 28", "tap 3", "back", "tap 7", "back", "back",
                "tap 29", "back", "tap 30", "back", "tap 31"));

        // After is used for pages whose data must be checked; pages whose data is not checked are
        // matched anywhere in the output by their headers.
        Assert.Contains("item     Points Earned | 2460", After(output, "pick 1 Progress Dashboard"));
        Assert.Contains("chart    LineChart Jan 65", After(output, "pick 1 Charts"));
        Assert.Contains("== MileStoneContent", output);
        Assert.Contains("== MeasuresPromotion", output);
        Assert.Contains("chart    BarChart Brand A 98", After(output, "tap 29"));
        Assert.Contains("item     Bronze | Earn 0.5x Points", After(output, "tap 30"));
        Assert.Contains("== BonusStatement", Phone.LastScreen(output));
        Assert.Contains("item     Promotion: Rewards Bonanza", Phone.LastScreen(output));
    }
}
