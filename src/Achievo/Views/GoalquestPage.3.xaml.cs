using ReactiveUI.Maui;
using ALNERIO.Achievo.Components;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.Services;
using ALNERIO.Achievo.ViewModels;
using Microsoft.Maui.Dispatching;
using ReactiveUI;
using ALNERIO.Achievo.ViewModels.Qc;
using ALNERIO.Achievo.Translations;

namespace ALNERIO.Achievo.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class GoalquestPage : ReactiveContentPage<GoalquestPageViewModel>
{
}
