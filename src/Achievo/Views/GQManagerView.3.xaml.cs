/*
 * Builds a tabbed manager page: the constructor pairs five child views with sub-view-models from
 * the page's view model and appends them to its ViewStack, then wires the pivot control so tab
 * changes update ViewName. While the page is active, it runs the localize command each time that
 * command property emits. The back button steps back within the manager unless the shell is
 * already at the Scan route.
 */
using ReactiveUI;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Microsoft.Maui.Controls.Xaml;
using ALNERIO.Achievo.ViewModels;
using ManagerViewModel = ALNERIO.Achievo.ViewModels.ManagerViewModel;

namespace ALNERIO.Achievo.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class GQManagerView : ReactiveContentPage<GQManagerViewModel>
{
    public GQManagerView()
    {
        // ViewModel is read right after this call, so it must already be non-null here.
        InitializeComponent();
        // Scan View
        ViewModel.ViewStack.Add(new ScanView() { ViewModel = this.ViewModel.ManagerViewModel });

        // Instant Inspection View
        ViewModel.ViewStack.Add(new InstantInspectionView() { ViewModel = this.ViewModel.InstantInspectionViewModel });

        // Return View
        ViewModel.ViewStack.Add(new ReturnView() { ViewModel = this.ViewModel.ReturnViewModel });

        // Change Log View
        ViewModel.ViewStack.Add(new ChangeLogView() { ViewModel = this.ViewModel.ChangeLogViewModel });

        // Defect Analysis View
        ViewModel.ViewStack.Add(new DefectAnalysisView() { ViewModel = this.ViewModel.DefectAnalysisViewModel });

        ManagerPivot.SelectionChanged += ManagerPivot_SelectionChanged;
        // The subscription is disposed when the page deactivates.
        this.WhenActivated(d =>
        {
            // Commands
            this.WhenAnyValue(v => v.ViewModel.LocalizeInternalCommand).Subscribe(async command =>
            {
                // Runs on the current value as soon as activation subscribes, and again on every
                // later change.
                await command.Execute();
            })
            .DisposeWith(d);
        });
    }

    protected override bool OnBackButtonPressed()
    {
        if (Shell.Current.CurrentState.Location.ToString() != "//Manager/GQ/Scan")
        {
            ViewModel.ManagerViewModel.NavigateBackCommand.Execute(null);
            // Returning true consumes the press, so the shell does not pop this page.
            return true;
        }
        else
        {
            return base.OnBackButtonPressed();
        }

    }

    private void ManagerPivot_SelectionChanged(object sender, PivotSelectionChangedEventArgs e)
    {
        // Exact, case-sensitive match; any other title leaves ViewName unchanged.
        switch (e.Item.Title)
        {
            case "Scan":
                ViewModel.ViewName = "Scan";
                break;
            case "Inspection":
                ViewModel.ViewName = "Inspection";
                break;
            case "Return":
                ViewModel.ViewName = "Return";
                break;
            case "Defect Analysis":
                ViewModel.ViewName = "Defect Analysis";
                break;
            case "Change Log":
                ViewModel.ViewName = "Change Log";
                break;
        }
    }
}
