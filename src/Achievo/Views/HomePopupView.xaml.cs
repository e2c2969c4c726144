/*
 * Code-behind for a four-step intro tour that lies over the home page. The steps run welcome,
 * point summary, menu summary, then home summary. On activation it binds the step flags and header
 * texts to a HomePopupViewModel and points the three close gestures at its CloseCommand. Each tap
 * handler moves between steps by setting exactly one of the four visibility flags true. Closing,
 * or finishing the last step, clears IsPopupVisible on the view model of the enclosing HomePage.
 */
using System;
using System.Reactive.Disposables;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.ViewModels;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using ReactiveUI;
using ReactiveUI.Maui;
namespace ALNERIO.Achievo.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class HomePopupView : ReactiveContentView<HomePopupViewModel>
{
    public HomePopupView()
    {
        InitializeComponent();
        // The view model is set before WhenActivated runs, so the bindings and the CloseCommand
        // subscription have a target.
        ViewModel = new HomePopupViewModel();
        this.WhenActivated(disposable =>
        {
            // Two-way binds: changing a flag in the handlers below shows or hides the matching
            // block, and the reverse also holds.
            this.Bind(ViewModel, x => x.IsWelcomeVisible, x => x.WelComeSummary.IsVisible).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.IsPointSummaryVisible, x => x.PointSummary.IsVisible).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.IsHomeSummaryVisible, x => x.HomeSummary.IsVisible).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.IsMenuSummaryVisible, x => x.MenuSummary.IsVisible).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.AchievoHeader, x => x.AchievoHeader.Text).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.AchievoHeaderText, x => x.AchievoHeaderText.Text).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.HomeHeader, x => x.HomeHeader.Text).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.HomeHeaderText, x => x.HomeHeaderText.Text).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.RedeemableHeader, x => x.RedeemableHeader.Text).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.RedeemableHeaderText, x => x.RedeemableHeaderText.Text).DisposeWith(disposable);
            // Only the home, point and welcome blocks get a close gesture here; the menu block is
            // left without one.
            this.OneWayBind(ViewModel, x => x.CloseCommand, x => x.HomeSummaryCloseTapped.Command)
                .DisposeWith(disposable);
            this.OneWayBind(ViewModel, x => x.CloseCommand, x => x.PointSummaryCloseTapped.Command)
                .DisposeWith(disposable);
            this.OneWayBind(ViewModel, x => x.CloseCommand, x => x.WelcomeCloseTapped.Command)
                .DisposeWith(disposable);
            // The HomePage lookup happens on each command execution, not at activation, so the
            // view must still sit under a HomePage at that moment.
            ViewModel.CloseCommand.Subscribe(_ => HomePageViewModel.IsPopupVisible = false).DisposeWith(disposable);
            this.OneWayBind(ViewModel, x => x.BalancePoints, x => x.balancePoints.Text)
                .DisposeWith(disposable);
            this.OneWayBind(ViewModel, x => x.RedeemedPoints, x => x.redeemedPoints.Text)
                .DisposeWith(disposable);
            this.OneWayBind(ViewModel, x => x.EarnedPoints, x => x.earnedPoints.Text)
                .DisposeWith(disposable);
            // Checked on each activation, so with intro blocks turned off in settings the whole
            // tour stays hidden even after bindings are set.
            if (!AppConstants.Settings.ShouldShowIntroBlocks)
            {
                this.IsVisible = false;
            }
        });
    }
    /// <summary>
    /// The view model of the home page this overlay lies on; its IsPopupVisible shows the overlay.
    /// </summary>
    private HomeViewModel HomePageViewModel
    {
        get
        {
            // Walks up the visual parents until a HomePage is found; if there is none, the walk
            // reaches a null parent and the property throws.
            Element page = this;
            while (page is not HomePage) page = page.Parent;
            return ((HomePage)page).ViewModel!;
        }
    }

    /// <summary>
    /// Welcome to point summary, the first forward step; any exception is written to the console
    /// instead of escaping the tap.
    /// </summary>
    private void WelcomeNextTapped_Tapped(object sender, EventArgs e)
    {
        try
        {
            ViewModel!.IsHomeSummaryVisible = false;
            ViewModel.IsWelcomeVisible = false;
            ViewModel.IsPointSummaryVisible = true;
            ViewModel.IsMenuSummaryVisible = false;
        }
        catch (Exception exception)
        {
            Console.WriteLine(exception);
        }
    }

    /// <summary>
    /// Point summary back to welcome.
    /// </summary>
    private void PointSummaryBackTapped_Tapped(object sender, EventArgs e)
    {
        ViewModel!.IsHomeSummaryVisible = false;
        ViewModel.IsWelcomeVisible = true;
        ViewModel.IsPointSummaryVisible = false;
        ViewModel.IsMenuSummaryVisible = false;
    }

    /// <summary>
    /// Last step: hides this view and clears IsPopupVisible; errors, including a failed HomePage
    /// lookup, are swallowed.
    /// </summary>
    private void HomeNextTapped_Tapped(object sender, EventArgs e)
    {
        try
        {
            this.IsVisible = false;
            // A separate HomeViewModel is created here only to raise the fingerprint sign-in
            // prompt; the home page's own view model is told that the tour is closed.
            var homeViewModel = new HomeViewModel(false, false, false);
            homeViewModel.ShowFingerPrintPopup();
            HomePageViewModel.IsPopupVisible = false;
        }
        catch (Exception)
        {
            // ignored
        }
    }

    /// <summary>
    /// Home summary back to the menu summary.
    /// </summary>
    private void HomeBackTapped_Tapped(object sender, EventArgs e)
    {
        ViewModel!.IsHomeSummaryVisible = false;
        ViewModel.IsWelcomeVisible = false;
        ViewModel.IsPointSummaryVisible = false;
        ViewModel.IsMenuSummaryVisible = true;
    }

    /// <summary>
    /// Point summary forward to the menu summary.
    /// </summary>
    private void PointSummaryNextTapped_Tapped(object sender, EventArgs e)
    {
        ViewModel!.IsHomeSummaryVisible = false;
        ViewModel.IsWelcomeVisible = false;
        ViewModel.IsPointSummaryVisible = false;
        ViewModel.IsMenuSummaryVisible = true;
    }

    /// <summary>
    /// Menu summary forward to the home summary, the final step.
    /// </summary>
    private void MenuNextTapped_Tapped(object sender, TappedEventArgs e)
    {
        ViewModel!.IsHomeSummaryVisible = true;
        ViewModel.IsWelcomeVisible = false;
        ViewModel.IsPointSummaryVisible = false;
        ViewModel.IsMenuSummaryVisible = false;
    }

    /// <summary>
    /// Menu summary back to the point summary.
    /// </summary>
    private void MenuBackTapped_Tapped(object sender, TappedEventArgs e)
    {
        ViewModel!.IsHomeSummaryVisible = false;
        ViewModel.IsWelcomeVisible = false;
        ViewModel.IsPointSummaryVisible = true;
        ViewModel.IsMenuSummaryVisible = false;
    }
}
