// Stands in for the NuGet package Sentry.Maui (not served here): a small stand-in written from the
// app's calls. UseSentry hands the options on to Sentry core (SentrySdk.Init).
using Microsoft.Maui.Hosting;

namespace Sentry.Maui
{
    public static class SentryMauiAppBuilderExtensions
    {
        /// <summary>
        /// Initialises Sentry core with the configured options. A DSN that is not a URL (the app ships
        /// the placeholder "&lt;SENTRY_DSN&gt;") would make SentrySdk.Init throw, so Sentry is then
        /// initialised disabled (empty DSN) instead.
        /// </summary>
        public static MauiAppBuilder UseSentry(this MauiAppBuilder builder, Action<SentryOptions> configureOptions)
        {
            var options = new SentryOptions();
            configureOptions?.Invoke(options);
            if (!string.IsNullOrEmpty(options.Dsn) && !Uri.TryCreate(options.Dsn, UriKind.Absolute, out _))
            {
                Console.WriteLine($"[sentry] DSN '{options.Dsn}' is not a URL; Sentry is disabled.");
                options.Dsn = string.Empty;
            }

            SentrySdk.Init(options);
            return builder;
        }
    }
}
