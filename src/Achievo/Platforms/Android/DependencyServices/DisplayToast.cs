using Android.App;
using Android.Widget;
using ALNERIO.Achievo.DependencyServices;

namespace ALNERIO.Achievo.Platforms.Android.DependencyServices
{
    /// <summary>
    /// Android side of IToast.
    /// </summary>
    public class DisplayToast : IToast
    {
        /// <summary>
        /// Implementing method to display toast on Android Device 
        /// </summary>
        /// <param name="message">message to be disaplayed</param>
        public void ShowToastMsg(string message)
        {
            // Uses the application context, so a notice can show without a reference to the
            // current activity.
            Toast.MakeText(global::Android.App.Application.Context, message, ToastLength.Long)!.Show();
        }
    }
}
