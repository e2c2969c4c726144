/*
 * A content view whose constructor loads its XAML layout and gives it a new promotion view model
 * as binding context.
 */
using ALNERIO.Achievo.ViewModels;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;

namespace ALNERIO.Achievo.Views;

public partial class AboutPromotionPage : ContentView
{
    public AboutPromotionPage() {
        InitializeComponent();
        
        BindingContext = new AboutPromotionPageViewModel();
    }
}
