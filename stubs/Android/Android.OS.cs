// Stands in for Android's Android.OS, Android.Runtime, Android.Graphics, Android.Views and
// Android.Widget (can't be had here): Bundle keeps its values, the SDK level is 34 (so the head takes
// its API 33+ path), the external storage with its Download folder is a folder under
// Application.DataDirectory, and a Toast prints its text.
using Android.Content;

namespace Android.OS
{
    /// <summary>Marks what a Bundle or an Intent can carry besides strings.</summary>
    public interface IParcelable
    {
    }

    public class Bundle
    {
        private readonly Dictionary<string, object> _values = new();

        /// <summary>The value under <paramref name="key"/>, or null.</summary>
        public object Get(string key) => _values.TryGetValue(key, out var value) ? value : null;

        internal void Put(string key, object value) => _values[key] = value;
    }

    public enum BuildVersionCodes
    {
        Tiramisu = 33,
        UpsideDownCake = 34
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.UpsideDownCake;
        }
    }

    public static class Environment
    {
        public const string DirectoryDownloads = "Download";

        /// <summary>
        /// The shared storage: Application.DataDirectory/storage, created with its Download folder
        /// (both always exist on a device).
        /// </summary>
        public static Java.IO.File ExternalStorageDirectory
        {
            get
            {
                var root = Path.Combine(Android.App.Application.DataDirectory, "storage");
                Directory.CreateDirectory(Path.Combine(root, DirectoryDownloads));
                return new Java.IO.File(root);
            }
        }
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2,
        DoNotRegister = 16
    }
}

namespace Android.Graphics
{
    public readonly struct Color
    {
        public Color(int argb) => Argb = argb;

        public int Argb { get; }

        public static Color Gray => new(unchecked((int)0xFF888888));
    }
}

namespace Android.Views
{
    public class Window
    {
        /// <summary>Nothing is drawn here, so the colour goes nowhere.</summary>
        public void SetStatusBarColor(Android.Graphics.Color color)
        {
        }
    }
}

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public class Toast
    {
        private readonly string _text;

        private Toast(string text) => _text = text;

        public static Toast MakeText(Context context, string text, ToastLength duration) => new(text);

        /// <summary>Prints the text on the console, where the host's screen is.</summary>
        public void Show() => Console.WriteLine("Toast: " + _text);
    }
}
