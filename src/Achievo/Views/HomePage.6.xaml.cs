using ALNERIO.Achievo.ViewModels;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Plugin.Multilingual;
using ReactiveUI.Maui;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Text.Json;
using UraniumUI.Dialogs;

namespace ALNERIO.Achievo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ReactiveContentPage<HomeViewModel>
    {
    }
}
