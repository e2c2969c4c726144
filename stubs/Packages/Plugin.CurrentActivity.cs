// Stands in for the NuGet package Plugin.CurrentActivity (not served here): a small stand-in written
// from the app's calls (MainActivity only). The activity is kept as given.
// It is typed dynamic, because the Android types are in the separate Android stand-in, so that
// MainActivity's CrossCurrentActivity.Current.Activity.RegisterReceiver(...) binds at run time.
namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        dynamic Activity { get; set; }

        void Init(object activity, object bundle);
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivity();

        sealed class CurrentActivity : ICurrentActivity
        {
            public dynamic Activity { get; set; }

            public void Init(object activity, object bundle)
            {
                Activity = activity;
            }
        }
    }
}
