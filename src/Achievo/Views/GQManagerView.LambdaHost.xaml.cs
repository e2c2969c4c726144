/*
 * Nests a private holder class in the page that exposes one shared instance, created once on first
 * use.
 */
namespace ALNERIO.Achievo.Views;

public partial class GQManagerView : ReactiveUI.Maui.ReactiveContentPage<ViewModels.GQManagerViewModel>
{
    private sealed class LambdaHost
    {
        public static readonly LambdaHost instance;

        /// <summary>
        /// The runtime runs this once, before instance is first read, so readers never see it
        /// unset.
        /// </summary>
        static LambdaHost()
        {
            instance = new LambdaHost();
        }

        public LambdaHost()
        {
        }
    }
}
