/*
 * Starts the host with a fresh data directory, no server address and a script of only "quit", then
 * expects the onboarding page.
 */
using Xunit;

namespace Achievo.Tests;

public class StartTests
{
    [Fact]
    public void FirstStartShowsTheOnboardingCarouselAfterTheSplash()
    {
        var output = Phone.Run(Phone.NewDataDirectory(), null);

        Assert.Contains("== GetStartedContentPage", output);
        Assert.Contains("Get Started", output);
    }
}
