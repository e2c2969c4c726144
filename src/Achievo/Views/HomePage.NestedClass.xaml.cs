using ALNERIO.Achievo.ViewModels;
using ReactiveUI.Maui;

namespace ALNERIO.Achievo.Views;

public partial class HomePage : ReactiveContentPage<HomeViewModel>
{
    private sealed partial class im
    {
    }
}
