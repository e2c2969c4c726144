using ReactiveUI.Maui;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.ViewModels;
using Microsoft.Maui.Dispatching;
using ReactiveUI;

namespace ALNERIO.Achievo.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class GoalquestPage : ReactiveContentPage<GoalquestPageViewModel>
{
}
