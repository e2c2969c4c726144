using ALNERIO.Achievo.ViewModels;

namespace ALNERIO.Achievo.Views;
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class HomePage : ReactiveUI.Maui.ReactiveContentPage<HomeViewModel>
{
	
}
