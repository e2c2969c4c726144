// Stands in for the NuGet package BarcodeScanner.Mobile.Maui (not served here): a small stand-in
// written from the app's calls. The app uses no camera view of this package.
using Microsoft.Maui.Hosting;

namespace BarcodeScanner.Mobile
{
    public static class Methods
    {
        /// <summary>The camera permission; granted here.</summary>
        public static Task<bool> AskForRequiredPermission() => Task.FromResult(true);
    }

    public static class HandlerExtensions
    {
        public static IMauiHandlersCollection AddBarcodeScannerHandler(this IMauiHandlersCollection handlers) => handlers;
    }
}
