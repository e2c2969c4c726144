// Stands in for AndroidX AppCompat (can't be had here): AppCompatActivity and the night-mode
// setting, which is only kept (nothing is drawn here).
namespace AndroidX.AppCompat.App
{
    public abstract class AppCompatDelegate
    {
        public const int ModeNightNo = 1;

        public static int DefaultNightMode { get; set; } = -1;
    }

    public class AppCompatActivity : Android.App.Activity
    {
    }
}
