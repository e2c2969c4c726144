/*
 * Hosts a content view whose bindings resolve against a newly created PromotionsGamePageViewModel.
 */
using ALNERIO.Achievo.ViewModels;

namespace ALNERIO.Achievo.Views;

public partial class PromotionsGamePage : ContentView
{
	public PromotionsGamePage()
	{
		InitializeComponent();
		BindingContext = new PromotionsGamePageViewModel();
	}
}
