using ALNERIO.Achievo.ViewModels;
using ReactiveUI.Maui;

namespace ALNERIO.Achievo.Views;

/// <summary>
/// Tier bonus statement: the list of bonus rewards from BonusStatementViewModel.
/// </summary>
public partial class BonusStatement : ReactiveContentPage<BonusStatementViewModel>
{
    public BonusStatement()
    {
        InitializeComponent();
        ViewModel = new BonusStatementViewModel();
    }
}
