using System.Text.RegularExpressions;
using Achievo.Backend;
using Xunit;

namespace Achievo.Tests;

/// <summary>
/// Content pages, notifications, settings and the profile editor, each opened as a user does: from
/// the home page or from the profile menu (home's profile button), whose entries come from the server.
/// </summary>
public class ContentTests
{
    // The profile menu of asha: the two box menus, then the server's entries in the list.
    const string Profile = "tap 4", Notifications = "tap 14", AboutUs = "tap 20", Faq = "tap 23",
        TechnicalSupport = "tap 24", ProgrammeWebsite = "tap 25", Settings = "tap 32", Logout = "tap 33";

    /// <summary>
    /// The sign-in script always comes first; params lets a test pass commands one by one or as a
    /// ready array, as the password theory does.
    /// </summary>
    static string[] SignedIn(params string[] commands) => Phone.SignIn.Concat(commands).ToArray();

    [Fact]
    public async Task HomeNewsArticleAndHubCmsItemShowTheirPagesWithLibraryImages()
    {
        await using var server = await BackendServer.StartAsync();
        // Back returns home between the article and the hub item, so the article heading appears
        // before the last screen.
        var output = Phone.Run(Phone.NewDataDirectory(), server.InstanceFetchUrl,
            SignedIn("tap 19", "back", "tap 15", "tap 13"));

        // Slicing from the first ArticleContentPage heading skips the screens printed before it;
        // if the heading never appears, IndexOf gives -1 and the slice throws.
        var article = output[output.IndexOf("== ArticleContentPage", StringComparison.Ordinal)..];
        Assert.Contains("Tile Adhesive 20kg joins the programme at 3 points a bag.", article);
        // The data:image prefix checks that the library image is embedded in the page's HTML.
        Assert.Contains("<img src=\"data:image/", article);
        var cms = Phone.LastScreen(output);
        Assert.Contains("== CMSPage", cms);
        Assert.Contains("src=\"data:image/", cms);
    }

    [Fact]
    public async Task MenuContentPagesSupportAndExternalLinkOpen()
    {
        await using var server = await BackendServer.StartAsync();
        var output = Phone.Run(Phone.NewDataDirectory(), server.InstanceFetchUrl,
            SignedIn(Profile, AboutUs, "back", Faq, "tap 4", "back", ProgrammeWebsite,
                TechnicalSupport, "tap 6", "tap 9", "tap 11", "tap 1"));

        var about = output[output.IndexOf("== AboutUSContentPage", StringComparison.Ordinal)..];
        Assert.Contains("<h2>About Achievo Rewards</h2>", about);
        Assert.Contains("src=\"data:image/", about);
        Assert.Contains("An approver decides each line, usually within 3 working days.", output);
        // The terms link is built from the instance URL the app was started with, so the expected
        // text uses the same value.
        Assert.Contains($"[launcher] open {server.InstanceFetchUrl}legal/termsofuse", output);
        // Dialer, email and launcher actions are printed as bracketed lines, which is how the test
        // sees them.
        Assert.Contains("[dialer] call 1800 555 0100", output);
        Assert.Contains("[email] to helpdesk@support.example", output);
        Assert.Contains("[launcher] open https://www.facebook.com/ExampleCompany/", output);
        // A heading followed by "  [" is a screen line with its navigation path, so the run ends
        // on the profile menu.
        Assert.Contains("== ProfileMenuPage  [", Phone.LastScreen(output));
    }

    [Fact]
    public async Task OpeningANotificationMarksItReadAndDeletingRemovesIt()
    {
        await using var server = await BackendServer.StartAsync();
        var output = Phone.Run(Phone.NewDataDirectory(), server.InstanceFetchUrl,
            SignedIn(Profile, Notifications, "tap 3", "tap 5", "tap 8", "tap 2", "tap 8", "tap 3",
                "back", "back", Profile));

        // The first profile menu shows element 3 as 2; by the last screen it is 1.
        Assert.Contains("  3 label    2", output[output.IndexOf("== ProfileMenuPage", StringComparison.Ordinal)..]);
        var detail = output[output.IndexOf("== NotificationDetail", StringComparison.Ordinal)..];
        Assert.Contains("Choose your goal before the selection period ends.", detail);
        // From the echo of tap 2 to the next echoed command is exactly what that tap printed, and
        // the welcome notification must still be listed there.
        var cancelled = output[output.IndexOf("> tap 2", StringComparison.Ordinal)..];
        Assert.Contains("Welcome to Achievo Rewards", cancelled[..cancelled.IndexOf("\n> ", StringComparison.Ordinal)]);
        Assert.Contains("Toast: Notification Deleted Successfully...", output);
        // LastIndexOf takes the final list screen, which comes after the delete.
        var afterDelete = output[output.LastIndexOf("== NotificationListPage", StringComparison.Ordinal)..];
        Assert.DoesNotContain("Welcome to Achievo Rewards", afterDelete);
        Assert.Contains("Invoice claim rejected", afterDelete);
        // The date is computed from today: a notification nine days old, shown as day/month/year
        // with a 14:05:00 time.
        Assert.Contains($"{DateTime.Today.AddDays(-9):dd/MM/yyyy} 14:05:00", afterDelete);
        Assert.Contains("  3 label    1", Phone.LastScreen(output));
    }

    [Fact]
    public async Task ChangedPasswordSignsInAndSecurityQuestionIsSaved()
    {
        await using var server = await BackendServer.StartAsync();
        // A wrong current password is tried first, then the right one; after the security question
        // is saved, signing in with the old password must fail and the new one succeed.
        var output = Phone.Run(Phone.NewDataDirectory(), server.InstanceFetchUrl,
            SignedIn(Profile, Settings, "tap 1", "type 3 Wrong@1234", "type 6 Fresh@2468", "type 9 Fresh@2468", "tap 11",
                "type 3 Asha@1234", "tap 11", "pick 13 Where was your dad born?", "type 15 Pune", "tap 16",
                "back", "back", Logout, "type 2 asha", "type 4 Asha@1234", "tap 6", "type 4 Fresh@2468", "tap 6"));

        Assert.Contains("Toast: The current password is incorrect.", output);
        Assert.Contains("Toast: Password changed successfully", output);
        Assert.Contains("Toast: Security question updated successfully", output);
        Assert.Contains("Toast: The user name or password is incorrect.", output);
        // A path holding only LoginPage shows the final home page was reached from the login page
        // that Logout opened.
        Assert.Contains("== HomePage  [LoginPage > HomePage]", Phone.LastScreen(output));
    }

    /// <summary>The page's own checks stop a change before the server is asked; the server's rule comes back as a toast.</summary>
    [Theory]
    [InlineData("Asha@1234", "abc", "abc", "Password minimum length 5 characters")]
    [InlineData("Asha@1234", "Fresh@2468", "Fresh@2469", "Confirm new password must match new password")]
    [InlineData("", "Fresh@2468", "Fresh@2468", "Old password is required")]
    [InlineData("Asha@1234", "Asha@1234", "Asha@1234", "Toast: The new password cannot be the same as the old one.")]
    public async Task ChangePasswordRefusesWhatTheRulesForbid(string current, string fresh, string confirm, string message)
    {
        await using var server = await BackendServer.StartAsync();
        // An empty current password adds no type command, so the field stays blank and the
        // required message is expected.
        var typed = current.Length > 0 ? new[] { $"type 3 {current}" } : Array.Empty<string>();
        // Prepend calls apply in reverse, so the script reads Profile, Settings, tap 1, the
        // optional current password, then the new, confirm and save commands.
        var output = Phone.Run(Phone.NewDataDirectory(), server.InstanceFetchUrl,
            SignedIn(typed.Prepend("tap 1").Prepend(Settings).Prepend(Profile).Concat(new[] { $"type 6 {fresh}", $"type 9 {confirm}", "tap 11" }).ToArray()));

        Assert.Contains(message, output);
        Assert.DoesNotContain("Password changed successfully", output);
        // Whatever the refusal, no success toast appears and the stored password stays the
        // original.
        Assert.Equal("Asha@1234", server.Store.FindUser("asha").Password);
    }

    [Fact]
    public async Task SecurityQuestionNeedsAQuestionAndAnAnswer()
    {
        await using var server = await BackendServer.StartAsync();
        var output = Phone.Run(Phone.NewDataDirectory(), server.InstanceFetchUrl,
            SignedIn(Profile, Settings, "tap 1", "type 15 Pune", "tap 16"));

        // Only an answer is typed, so the blank question makes the mandatory-field message show.
        Assert.Contains("This Field Is Mandatory", Phone.LastScreen(output));
        Assert.DoesNotContain("Security question updated successfully", output);
    }

    [Fact]
    public async Task NotificationPreferencesShowTheSavedOptInsAndKeepAChange()
    {
        await using var server = await BackendServer.StartAsync();
        var output = Phone.Run(Phone.NewDataDirectory(), server.InstanceFetchUrl,
            SignedIn(Profile, Settings, "tap 2", "wait 300", "tap 9", "tap 10", "wait 300", "tap 12", "tap 2", "wait 300"));

        var opened = output[output.IndexOf("> wait 300", StringComparison.Ordinal)..];
        // The output of the first wait 300 is the page as opened, with switch 10 off.
        Assert.Contains(" 10 switch   off", opened[..opened.IndexOf("\n> ", StringComparison.Ordinal)]);
        var asha = server.Store.FindUser("asha");
        // After taps on 9 and 10 and the save, the store holds email off, SMS on and push on.
        Assert.Equal((false, true, true), (asha.EmailOptIn, asha.SmsOptIn, asha.MobilePushOptIn));
        var reopened = Phone.LastScreen(output);
        // The path ends SettingsPage > NotificationPreferrencePage, so the page was opened again
        // and loaded the saved values.
        Assert.Contains("== NotificationPreferrencePage  [GetStartedContentPage > LoginPageOrgCodeContentPage > LoginPage > HomePage > ProfileMenuPage > SettingsPage > NotificationPreferrencePage]", reopened);
        Assert.Contains("  9 switch   off", reopened);
        Assert.Contains(" 10 switch   on", reopened);
    }

    [Fact]
    public async Task FingerprintToggleRegistersTheDeviceForFingerprintSignIn()
    {
        await using var server = await BackendServer.StartAsync();
        var data = Phone.NewDataDirectory();
        var settings = Phone.Run(data, server.InstanceFetchUrl, SignedIn(Profile, Settings, "tap 4", "tap 4"));

        Assert.Contains("  4 switch   on", Phone.LastScreen(settings));
        // Both the switch and the server's device record must show fingerprint sign-in on.
        Assert.Contains(server.Store.FindUser("asha").Devices, d => d.IsFingerPrintEnabled);
    }

    [Fact]
    public async Task EditProfileShowsTheWebFormAndHandsItTheSessionToken()
    {
        await using var server = await BackendServer.StartAsync();
        var form = server.InstanceFetchUrl + "editprofile/selfregistration";
        var output = Phone.Run(Phone.NewDataDirectory(), server.InstanceFetchUrl,
            SignedIn(Profile, "tap 4", $"go 3 {form}"));

        Assert.Contains("== EditProfilePage", output);
        Assert.Contains("  3 web      " + form, Phone.LastScreen(output));
        // The regex takes the token from the script that sets the access_token cookie, and the
        // store must resolve it to a user.
        var token = Regex.Match(output, @"document\.cookie = 'access_token = (\S+)';").Groups[1].Value;
        Assert.NotNull(server.Store.UserFromAccessToken(token));
        Assert.Contains("\"username\":\"asha\"", output);
    }
}
