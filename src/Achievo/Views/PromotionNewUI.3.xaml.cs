/*
 * Code-behind for a ReactiveUI page typed to PromotionNewUIViewModel; it loads its XAML layout and
 * blanks the back-button title.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using ReactiveUI.Maui;
using ALNERIO.Achievo.ViewModels;

namespace ALNERIO.Achievo.Views;

//RXUI
[XamlFilePath("Views\\PromotionNewUI.xaml")]
public partial class PromotionNewUI : ReactiveContentPage<PromotionNewUIViewModel>
{
    public PromotionNewUI()
	{
		InitializeComponent();
        // A single space is the back-button text shown while another page sits above this one.
        NavigationPage.SetBackButtonTitle(this, " ");
    }
}
