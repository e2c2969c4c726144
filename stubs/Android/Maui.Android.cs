// Stands in for the Android-only part of .NET MAUI (can't be had here: no Android, no workload).
// As on Android, MauiApplication.OnCreate builds the app from CreateMauiApp, resolves its
// IApplication and is IPlatformApplication.Current; MauiAppCompatActivity.OnCreate then asks that
// application to create its window (kept in MauiWindow, with its MauiContext, for the host to take),
// and the back key goes to that window before the activity finishes. Platform.AppContext is the
// application context.
using Android.OS;
using Android.Runtime;
using Microsoft.Maui.Hosting;

namespace Microsoft.Maui
{
    public abstract class MauiApplication : global::Android.App.Application, IPlatformApplication
    {
        protected MauiApplication(IntPtr handle, JniHandleOwnership ownership)
            : base(handle, ownership)
        {
            Current = this;
            IPlatformApplication.Current = this;
        }

        public static MauiApplication Current { get; private set; }

        /// <summary>The app built by CreateMauiApp (set by OnCreate).</summary>
        public MauiApp MauiApp { get; private set; }

        public IServiceProvider Services { get; protected set; }

        public IApplication Application { get; protected set; }

        protected abstract MauiApp CreateMauiApp();

        /// <summary>Host seam (Android calls it once the process starts).</summary>
        public override void OnCreate()
        {
            MauiApp = CreateMauiApp();
            Services = MauiApp.Services;
            Application = Services.GetRequiredService<IApplication>();
            base.OnCreate();
        }
    }

    public class MauiAppCompatActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        /// <summary>The window the application created in OnCreate.</summary>
        public IWindow MauiWindow { get; private set; }

        /// <summary>The window's context (its own service scope), for the handlers the host gives it.</summary>
        public IMauiContext MauiContext { get; private set; }

        /// <summary>Host seam: Android creating the activity; runs OnCreate.</summary>
        public void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var platformApplication = IPlatformApplication.Current;
            if (platformApplication?.Application is null)
            {
                return;
            }

            var context = new MauiContext(platformApplication.Services.CreateScope().ServiceProvider);
            foreach (var service in context.Services.GetServices<IMauiInitializeScopedService>())
            {
                service.Initialize(context.Services);
            }

            MauiContext = context;
            MauiWindow = platformApplication.Application.CreateWindow(new ActivationState(context));
        }

        /// <summary>The window handles the key first (a page's override, or popping a navigation page); else the activity finishes.</summary>
        public override void OnBackPressed()
        {
            if (MauiWindow?.BackButtonClicked() == true)
            {
                return;
            }

            base.OnBackPressed();
        }
    }
}

namespace Microsoft.Maui.ApplicationModel
{
    /// <summary>Essentials' Android-only Platform.AppContext (MAUI's implicit usings bring this namespace in).</summary>
    public static class PlatformAndroidExtensions
    {
        extension(Platform)
        {
            public static global::Android.Content.Context AppContext => global::Android.App.Application.Context;
        }
    }
}
