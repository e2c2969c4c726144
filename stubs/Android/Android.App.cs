// Stands in for Android's Android.App (can't be had here): the manifest attributes the head uses,
// Application (with the host's settings: data directory and package name) and Activity. Nothing is
// drawn; the activity's Window takes the status bar colour and does nothing with it.
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public string Icon { get; set; }
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
        public string Label { get; set; }
        public string Permission { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) => Actions = actions;

        public string[] Actions { get; }
    }

    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1
    }

    public class Application : Context
    {
        protected Application(IntPtr javaReference, JniHandleOwnership transfer)
        {
            Context = this;
        }

        /// <summary>The application context: the last Application created (null before one is).</summary>
        public static Context Context { get; private set; }

        /// <summary>
        /// Host setting: the folder that plays the device's storage (the external storage with its
        /// Download folder lives under it). Defaults to a folder under the temp directory.
        /// </summary>
        public static string DataDirectory { get; set; } = Path.Combine(Path.GetTempPath(), "achievo-android");

        /// <summary>Host setting: the package name the app is installed under.</summary>
        public static string AppPackageName { get; set; } = "com.alnerio.talsavik";

        public virtual void OnCreate()
        {
        }
    }

    public class Activity : Context
    {
        /// <summary>The window that would hold the views; its settings do nothing here.</summary>
        public Android.Views.Window Window { get; } = new Android.Views.Window();

        /// <summary>True once Finish has run (the default back action of the last screen).</summary>
        public bool IsFinishing { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public virtual void OnBackPressed() => Finish();

        public virtual void Finish() => IsFinishing = true;
    }
}
