using Achievo.Backend;
using Xunit;

namespace Achievo.Tests;

/// <summary>The start and sign-in jobs, each run from the start command against the server stand-in.</summary>
public class SignInTests
{
    [Fact]
    public async Task OrganisationCodeFetchesTheInstanceAndLeadsToSignIn()
    {
        await using var server = await BackendServer.StartAsync();
        var output = Phone.Run(Phone.NewDataDirectory(), server.InstanceFetchUrl,
            "tap 4", "type 2 NOSUCH", "tap 3", "type 2 ACHIEVO", "tap 3");

        Assert.Contains("Toast: Invalid Organisation Code", output);
        Assert.Contains("== LoginPage", Phone.LastScreen(output));
    }

    [Fact]
    public async Task PasswordSignInRefusesEmptyAndWrongThenOpensHome()
    {
        await using var server = await BackendServer.StartAsync();
        var output = Phone.Run(Phone.NewDataDirectory(), server.InstanceFetchUrl,
            "tap 4", "type 2 ACHIEVO", "tap 3", "tap 6", "type 2 asha", "type 4 Wrong@1234", "tap 6", "type 4 Asha@1234", "tap 6");

        Assert.Contains("Toast: Username is required", output);
        Assert.Contains("Toast: The user name or password is incorrect.", output);
        var home = Phone.LastScreen(output);
        Assert.Contains("== HomePage  [GetStartedContentPage > LoginPageOrgCodeContentPage > LoginPage > HomePage]", home);
        Assert.Contains("Hey Asha,", home);
    }
}
