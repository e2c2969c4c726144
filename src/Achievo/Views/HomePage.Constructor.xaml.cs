/*
 * Creates the home page, a ReactiveUI MAUI page typed to HomeViewModel, with its XAML compiled at
 * build time.
 */
using Microsoft.Maui.Controls.Xaml;
using ReactiveUI.Maui;
using ALNERIO.Achievo.ViewModels;

namespace ALNERIO.Achievo.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class HomePage : ReactiveContentPage<HomeViewModel>
{
    public HomePage()
    {
        // Builds the controls declared in XAML; named elements stay null until this runs.
        InitializeComponent();
    }
}
