/*
 * Declares part of a ReactiveUI MAUI content page bound to HomeViewModel, nesting a private sealed
 * helper class.
 */
using ReactiveUI.Maui;
using ALNERIO.Achievo.ViewModels;


namespace ALNERIO.Achievo.Views
{
    public partial class HomePage : ReactiveContentPage<HomeViewModel>
    {
        private sealed partial class PageHelper
        {
            public PageHelper()
            {
            }
        }
    }
}
