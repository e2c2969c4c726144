// Stands in for the NuGet package Microsoft.Maui.Controls.Compatibility (not served here): a small
// stand-in written from the app's calls. UseMauiCompatibility turns on
// MAUI's compatibility check, so that the Compatibility layouts in Microsoft.Maui.Controls (the app's
// compat:RelativeLayout) can be created. That switch, CompatibilityCheck.UseCompatibility(), is
// internal to Microsoft.Maui.Controls, so it is called by reflection.
using System.Reflection;
using Microsoft.Maui.Hosting;

namespace Microsoft.Maui.Controls.Compatibility.Hosting
{
    public static class MauiCompatibilityExtensions
    {
        public static MauiAppBuilder UseMauiCompatibility(this MauiAppBuilder builder)
        {
            var useCompatibility = typeof(global::Microsoft.Maui.Controls.Application).Assembly
                .GetType("Microsoft.Maui.Controls.Hosting.CompatibilityCheck")
                ?.GetMethod("UseCompatibility", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            if (useCompatibility == null)
            {
                throw new InvalidOperationException("Microsoft.Maui.Controls.Hosting.CompatibilityCheck.UseCompatibility() was not found.");
            }

            useCompatibility.Invoke(null, null);
            return builder;
        }
    }
}
