/*
 * Runs the start and sign-in flows end to end, plus one theory that calls the SMS receiver
 * directly. Each flow test starts a fresh BackendServer and feeds a command script to Phone.Run.
 * Tests that run the phone twice reuse one data directory, so the second run starts from what the
 * first stored. Some tests also move server.Store.Clock between runs to age the session.
 * RunWithCode keeps every one-time code on the server at a known value, so the scripts' sms
 * commands can carry it. The SMS theory sets AppConstants state, subscribes to the OTP and
 * ACTIVATION messages and checks what SmsReceiver.OnReceive stores and sends.
 */
using ALNERIO.Achievo.Constants;
using Achievo.Backend;
using Android.Content;
using Android.Gms.Auth.Api.Phone;
using Android.Gms.Common.Apis;
using com.alnerio.talsavik;
using Stubs.Messaging;
using Xunit;

namespace Achievo.Tests;

/// <summary>The start and sign-in jobs, each run from the start command against the server stand-in.</summary>
public class SignInTests
{
    /// <summary>From a first start to the sign-in page.</summary>
    private static readonly string[] ToSignIn = { "tap 4", "type 2 ACHIEVO", "tap 3" };

    /// <summary>
    /// A wrong code is tried first, then the right one, in one run.
    /// </summary>
    [Fact]
    public async Task OrganisationCodeFetchesTheInstanceAndLeadsToSignIn()
    {
        await using var server = await BackendServer.StartAsync();
        // The code is typed into field 2 and sent with "tap 3"; after the failure the page stays
        // in place for the second attempt.
        var output = Phone.Run(Phone.NewDataDirectory(), server.InstanceFetchUrl,
            "tap 4", "type 2 NOSUCH", "tap 3", "type 2 ACHIEVO", "tap 3");

        Assert.Contains("Toast: Invalid Organisation Code", output);
        Assert.Contains("== LoginPage", Phone.LastScreen(output));
    }

    /// <summary>
    /// The sign-in button is tapped three times: with no username, then with a wrong password, then
    /// with the right one.
    /// </summary>
    [Fact]
    public async Task PasswordSignInRefusesEmptyAndWrongThenOpensHome()
    {
        await using var server = await BackendServer.StartAsync();
        var dataDir = Phone.NewDataDirectory();
        // The first "tap 6" runs with both fields empty.
        var output = Phone.Run(dataDir, server.InstanceFetchUrl,
            "tap 4", "type 2 ACHIEVO", "tap 3", "tap 6", "type 2 asha", "type 4 Wrong@1234", "tap 6", "type 4 Asha@1234", "tap 6");

        Assert.Contains("Toast: Username is required", output);
        Assert.Contains("Toast: The user name or password is incorrect.", output);
        var home = Phone.LastScreen(output);
        Assert.Contains("== HomePage  [GetStartedContentPage > LoginPageOrgCodeContentPage > LoginPage > HomePage]", home);
        Assert.Contains("Hey Asha,", home);
        // The password is kept nowhere on the phone, and the tokens only in secure storage.
        Assert.DoesNotContain(Directory.GetFiles(dataDir, "*.json", SearchOption.AllDirectories), f => File.ReadAllText(f).Contains("Asha@1234"));
        // Preferences are one of the JSON files the phone writes, and the token name must not
        // appear there.
        Assert.DoesNotContain("access_token", File.ReadAllText(Path.Combine(dataDir, "preferences.json")));

        // Signed out and offline, only the last account's password opens home.
        output = Phone.Run(dataDir, server.InstanceFetchUrl, "tap 33", "tap 4", "tap 33", "offline",
            "type 2 asha", "type 4 Wrong@1234", "tap 6", "type 4 Asha@1234", "tap 6");
        Assert.Contains("Toast: You are offline. Please sign in with the account last used on this device.", output);
        // The stack begins at LoginPage, because this run started from a signed-out state.
        Assert.Contains("== HomePage  [LoginPage > HomePage]", Phone.LastScreen(output));
    }

    [Fact]
    public async Task OtpSignInRefusesAWrongCodeResendsAndOpensHomeFromTheSms()
    {
        await using var server = await BackendServer.StartAsync();
        var dataDir = Phone.NewDataDirectory();
        // "246810" is held as every server code while the script runs, so only the second sms
        // carries a valid code.
        var output = await RunWithCode(server, dataDir, "246810", ToSignIn.Concat(new[]
        {
            "type 2 asha", "tap 7", "wait 1500", "sms <#> 000000 is your code", "tap 12", "sms <#> 246810 is your code",
        }).ToArray());
        // A run whose only command is a wait shows where the stored session leads on the next
        // start.
        var restarted = Phone.Run(dataDir, server.InstanceFetchUrl, "wait 500");

        Assert.Contains("== OTPLoginPage  [GetStartedContentPage > LoginPageOrgCodeContentPage > LoginPage > OTPLoginPage]", output);
        Assert.Contains("Toast: The one-time code is not valid.", output);
        Assert.Contains("Toast: Resend OTP is success!", output);
        // Exactly two login SMS are sent: the first request and the resend.
        Assert.Equal(2, server.Store.Outbox.Count(m => m.Channel == "sms" && m.Text.Contains("login code")));
        var home = Phone.LastScreen(output);
        // Signing in from the SMS leaves HomePage alone on the stack.
        Assert.Contains("== HomePage  [HomePage]", home);
        Assert.Contains("Hey Asha,", home);
        // The next start goes through PleaseWait straight to home.
        Assert.Contains("== HomePage  [PleaseWait > HomePage]", Phone.LastScreen(restarted));
    }

    /// <summary>
    /// The opt-in comes at the end of the first sign-in's home tour. Fingerprint sign-in is then
    /// made fifteen days later, when the stored session can no longer be refreshed.
    /// </summary>
    [Fact]
    public async Task FingerprintOptInAfterTheTourThenSignInWithTheSensorOnceTheSessionHasLapsed()
    {
        // The first run signs in and goes through the tour and the opt-in; the second run, in the
        // same directory, uses the sensor.
        await using var server = await BackendServer.StartAsync();
        var phone = Phone.NewDataDirectory();
        var optIn = Phone.Run(phone, server.InstanceFetchUrl,
            Phone.SignIn.Concat(new[] { "tap 34", "tap 38", "tap 33", "tap 35", "tap 3", "tap 4", "back" }).ToArray());
        var asha = server.Store.FindUser("asha");
        // Only the text between the first "tap 34" and the first "tap 38" is checked, which covers
        // the tour steps showing points.
        var tourPoints = optIn[optIn.IndexOf("> tap 34", StringComparison.Ordinal)..optIn.IndexOf("> tap 38", StringComparison.Ordinal)];
        // The tour's figures must match the server's balance and the sum of earned transactions.
        Assert.Contains("label    " + server.Store.Balance(asha.Id), tourPoints);
        Assert.Contains("label    " + server.Store.TransactionsOf(asha.Id).Where(t => t.Type == "earned").Sum(t => t.Points), tourPoints);
        Assert.Contains("== FingerPrintPermissionPopupPage", optIn);
        // The opt-in is recorded on the server, on one of the user's devices.
        Assert.Contains(asha.Devices, d => d.IsFingerPrintEnabled);
        Assert.DoesNotContain("tap      Close", Phone.LastScreen(optIn));

        server.Store.Clock = () => DateTime.UtcNow.AddDays(15);
        // "finger ok" answers the fingerprint prompt with success.
        var output = Phone.Run(phone, server.InstanceFetchUrl, "finger ok");

        Assert.Contains("?? fingerprint: Verify your identity", output);
        var home = Phone.LastScreen(output);
        // The assertion stops before the closing bracket, so any page after HomePage in the stack
        // still matches.
        Assert.Contains("== HomePage  [LoginPage > HomePage", home);
        Assert.Contains("Hey Asha,", home);
    }

    /// <summary>
    /// The reset button is tapped with an empty name, an unknown name and a known one; "no" answers
    /// the alert.
    /// </summary>
    [Fact]
    public async Task ForgotPasswordNeedsAUsernameAndSendsTheResetLink()
    {
        await using var server = await BackendServer.StartAsync();
        var output = Phone.Run(Phone.NewDataDirectory(), server.InstanceFetchUrl, ToSignIn.Concat(new[]
        {
            "tap 9", "tap 6", "type 4 nosuch", "tap 6", "type 4 asha", "tap 6", "no",
        }).ToArray());

        Assert.Contains("== ForgotPasswordContentPage", output);
        Assert.Contains("Toast: User Name is mandatory!", output);
        // "nosuch" has no account, so the request fails with this toast.
        Assert.Contains("Toast: Password reset initiated failed.", output);
        Assert.Contains("?? alert: Reset Initiated", output);
        // The reset link goes out by email, which the server records in its outbox.
        Assert.Contains(server.Store.Outbox, m => m.Channel == "email" && m.Text.Contains("/account/password-reset/"));
        Assert.Contains("== LoginPage  [GetStartedContentPage > LoginPageOrgCodeContentPage > LoginPage]", Phone.LastScreen(output));
    }

    [Fact]
    public async Task SelfRegistrationShowsItsFormAndTheLegalLinksOpenTheInstancePages()
    {
        await using var server = await BackendServer.StartAsync();
        var output = Phone.Run(Phone.NewDataDirectory(), server.InstanceFetchUrl,
            ToSignIn.Concat(new[] { "tap 11", "back", "tap 14", "tap 16" }).ToArray());

        Assert.Contains("== SelfRegistrationPage", output);
        // Registration opens an external form address in a web view, not the instance base URL.
        Assert.Contains("web      https://registration.example/register", output);
        // The legal links go to the system launcher with the instance base URL, not to an in-app
        // web view.
        Assert.Contains($"[launcher] open {server.BaseUrl}/legal/termsofuse", output);
        Assert.Contains($"[launcher] open {server.BaseUrl}/legal/privacypolicy", output);
    }

    [Fact]
    public async Task ActivationByCodeSetsPasswordAndQuestionThenTheNewPasswordSignsIn()
    {
        await using var server = await BackendServer.StartAsync();
        // The code is typed one character at a time into fields 4 to 11, then the password, the
        // question and the answer are set before signing in with the new password.
        var output = Phone.Run(Phone.NewDataDirectory(), server.InstanceFetchUrl, ToSignIn.Concat(new[]
        {
            "tap 13", "type 8 meera", "tap 11",
            "type 4 K", "type 5 7", "type 6 Q", "type 7 2", "type 8 M", "type 9 9", "type 10 X", "type 11 A", "tap 12",
            "tap 2", "tap 17", "tap 20", "type 5 Meera@1234", "type 9 Meera@1234",
            "pick 13 What was the name of your first pet?", "type 16 Bruno", "tap 18", "tap 22",
            "type 2 meera", "type 4 Meera@1234", "tap 6",
        }).ToArray());

        Assert.Contains("== ActivationCodePage", output);
        Assert.Contains("== AccountActivationPage", output);
        // The first continue is refused until the terms are accepted.
        Assert.Contains("Please accept Terms & Conditions", output);
        Assert.Contains($"[launcher] open {server.BaseUrl}/legal/privacypolicy", output);
        Assert.Contains("Toast: You are now active.", output);
        // Activation is checked on the server, not only on the screen.
        Assert.True(server.Store.FindUser("meera").Activated);
        Assert.Contains("Hey Meera,", Phone.LastScreen(output));
    }

    [Fact]
    public async Task AutoSignInFromTheStoredTokenUntilLogOutFromHome()
    {
        await using var server = await BackendServer.StartAsync();
        var phone = Phone.NewDataDirectory();
        // The first run only signs in and leaves its session stored in the directory.
        Phone.Run(phone, server.InstanceFetchUrl, Phone.SignIn);
        // The second run starts from the stored token; "back" on home asks to log out and "yes"
        // confirms it.
        var started = Phone.Run(phone, server.InstanceFetchUrl, "back", "yes");
        // A third run with no commands shows where a start after logout leads.
        var again = Phone.Run(phone, server.InstanceFetchUrl);

        Assert.Contains("== HomePage  [PleaseWait > HomePage]", started);
        Assert.Contains("Hey Asha,", started);
        Assert.Contains("?? alert: Logout: Are you sure you want to Logout?", started);
        Assert.Contains("== LoginPage  [LoginPage]", Phone.LastScreen(started));
        Assert.Contains("== LoginPage  [LoginPage]", again);
        // Logging out must also stop the next start from reaching home.
        Assert.DoesNotContain("== HomePage", again);
    }

    /// <summary>
    /// The splash compares the stored token's expiry by date only; a token that lapsed earlier today
    /// still opens home, where the first 401 is refreshed and retried. A refresh token that has lapsed
    /// too returns to sign-in.
    /// </summary>
    [Theory]
    [InlineData("two days ago", 0, "== LoginPage  [PleaseWait > LoginPage]", true)]
    [InlineData("at midnight", 0, "== HomePage  [PleaseWait > HomePage]", false)]
    [InlineData("now", 15, "== LoginPage  [LoginPage]", false)]
    public async Task StoredSessionAtStart(string signedIn, int daysLater, string screen, bool autoLoginFailed)
    {
        await using var server = await BackendServer.StartAsync();
        var phone = Phone.NewDataDirectory();
        // The clock is read by the server while the session is issued, so it sets when the first
        // run's tokens were issued.
        server.Store.Clock = signedIn switch
        {
            "two days ago" => () => DateTime.UtcNow.AddDays(-2),
            "at midnight" => () => DateTime.UtcNow.Date,
            _ => () => DateTime.UtcNow,
        };
        Phone.Run(phone, server.InstanceFetchUrl, Phone.SignIn);
        // Moved only after sign-in, so the second run sees the server's time shifted by daysLater.
        server.Store.Clock = () => DateTime.UtcNow.AddDays(daysLater);
        var output = Phone.Run(phone, server.InstanceFetchUrl, "wait 1000");

        var last = Phone.LastScreen(output);
        Assert.Contains(screen, last);
        // 426 is expected on the last screen in the home cases and absent in the sign-in cases.
        Assert.Equal(screen.Contains("HomePage"), last.Contains("426"));
        Assert.Equal(autoLoginFailed, output.Contains("Toast: Auto Login Failed"));
    }

    /// <summary>
    /// The activation code comes on the message the receiver sends for activation, and the sign-in
    /// after it is a sign-in, not another activation.
    /// </summary>
    [Fact]
    public async Task ActivationOtpFillsFromTheSmsAndAnOtpSignInFollows()
    {
        await using var server = await BackendServer.StartAsync();
        // One held code, "135790", serves both the activation SMS and the later login SMS.
        var output = await RunWithCode(server, Phone.NewDataDirectory(), "135790", ToSignIn.Concat(new[]
        {
            "tap 13", "type 8 meera", "tap 9", "tap 11", "wait 1000", "sms <#> 135790 is your activation code",
            "tap 2", "tap 17", "type 5 Meera@1234", "type 9 Meera@1234",
            "pick 13 In what city were you born?", "type 16 Pune", "tap 18", "tap 22",
            "type 2 meera", "tap 7", "wait 1000", "sms <#> 135790 is your login code",
        }).ToArray());

        Assert.Contains("== OTPLoginPage  [GetStartedContentPage > LoginPageOrgCodeContentPage > LoginPage > ActivationPage > OTPLoginPage]", output);
        Assert.Contains("Toast: You are now active.", output);
        // The toast text must appear exactly twice: splitting gives one more piece than there are
        // matches.
        Assert.Equal(2, output.Split("Toast: Auto Filled OTP Succeeded").Length - 1);
        Assert.Contains("== HomePage  [HomePage]", Phone.LastScreen(output));
        Assert.Contains("Hey Meera,", Phone.LastScreen(output));
    }

    /// <summary>
    /// The SMS receiver takes only messages with the "#" marker, keeps their first run of digits and
    /// hands it to the screen of the code being waited for.
    /// </summary>
    [Theory]
    [InlineData("<#> 482913 is your login code", "Login", "482913", "OTP")]
    [InlineData("Code 4821, valid 5 min #", "Login", "4821", "OTP")]
    [InlineData("<#> 77001234 activation", "Activation", "77001234", "ACTIVATION")]
    [InlineData("<#> no digits", "Login", "", "OTP")]
    [InlineData("<#> 482913", "", "482913", null)]
    [InlineData("482913 without the marker", "Login", "earlier", null)]
    public void SmsReceiverPassesOnTheFirstDigitsOfAMarkedMessage(string text, string otpType, string code, string message)
    {
        // Collects each message received, as its name followed by the code.
        var sent = new List<string>();
        var subscriber = new object();
        MessagingCenter.Subscribe<object, string>(subscriber, "OTP", (_, otp) => sent.Add("OTP " + otp));
        MessagingCenter.Subscribe<object, string>(subscriber, "ACTIVATION", (_, otp) => sent.Add("ACTIVATION " + otp));
        // A known earlier value shows whether the receiver left the code alone.
        AppConstants.OTP.OTPCODE = "earlier";
        AppConstants.OTPType = otpType;

        // The receiver is called with a null context and an intent that reports a successful
        // retrieval with the given text.
        new SmsReceiver().OnReceive(null, new Intent(SmsRetriever.SmsRetrievedAction)
            .PutExtra(SmsRetriever.ExtraStatus, new Statuses(CommonStatusCodes.Success))
            .PutExtra(SmsRetriever.ExtraSmsMessage, text));

        Assert.Equal(code, AppConstants.OTP.OTPCODE);
        // Exactly one message, naming the expected channel and code, or none at all.
        Assert.Equal(message == null ? Array.Empty<string>() : new[] { message + " " + code }, sent);
    }

    /// <summary>Runs the phone while every one-time code the server holds is <paramref name="code"/>, so a script can send it.</summary>
    private static async Task<string> RunWithCode(BackendServer server, string phone, string code, params string[] commands)
    {
        // Signals the code-setting loop to stop once the phone run has finished.
        using var done = new CancellationTokenSource();
        var setter = Task.Run(async () =>
        {
            // Codes created during the run are changed within about 20 ms, before the script's sms
            // commands send them.
            while (!done.IsCancellationRequested)
            {
                // Each pass holds Store.Sync, so it does not interleave with other code that locks
                // the same object.
                lock (server.Store.Sync)
                {
                    server.Store.Otps.ForEach(o => o.Code = code);
                }

                await Task.Delay(20);
            }
        });
        // Phone.Run blocks, so it runs on the thread pool, and the method awaits it instead of
        // blocking the calling thread.
        var output = await Task.Run(() => Phone.Run(phone, server.InstanceFetchUrl, commands));
        done.Cancel();
        // Awaiting the loop ensures it has stopped before the output is returned and the server is
        // disposed.
        await setter;
        return output;
    }
}
