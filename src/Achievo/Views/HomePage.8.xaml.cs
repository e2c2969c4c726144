/*
 * Declares a home page built from compiled XAML, as a reactive content page typed to
 * HomeViewModel.
 */
using ALNERIO.Achievo.ViewModels;
using ReactiveUI.Maui;
using Screen = Microsoft.Maui.Devices.Screen;
using DisplayOrientation = Microsoft.Maui.Devices.DisplayOrientation;
using Microsoft.Maui;
using Microsoft.Maui.Controls.Xaml;

namespace ALNERIO.Achievo.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class HomePage : ReactiveContentPage<HomeViewModel>
{
    public HomePage()
    {
        // Builds the page's XAML-defined elements; they exist only after this call.
        InitializeComponent();
    }
}
