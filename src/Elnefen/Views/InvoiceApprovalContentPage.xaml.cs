/*
 * Resolves this invoice approval page's view model from the app's service provider, hides the
 * navigation bar, and binds the history list, the empty-record label's visibility and the back
 * button only while the page is active.
 */
using ALNERIO.Achievo.ViewModels;
using ReactiveUI;
using ReactiveUI.Maui;
using Splat;
using System.Reactive;

namespace ALNERIO.Achievo.Views;

public partial class InvoiceApprovalContentPage : ReactiveContentPage<InvoiceApprovalContentPageViewModel>
{
    public InvoiceApprovalContentPage()
	{
		InitializeComponent();

		// GetService returns null when the type isn't registered, which leaves ViewModel null.
		ViewModel = (InvoiceApprovalContentPageViewModel?)App.ServiceProvider.GetService(typeof(InvoiceApprovalContentPageViewModel));

        this.HasNavigationBar = false;

        // Bindings made on each activation are disposed on deactivation, so repeated visits don't
        // pile up bindings.
        this.WhenActivated(disposables =>
        {
            this.OneWayBind(ViewModel, vm => vm.InvoiceHistory, view => view.invoiceHistoryListView.ItemsSource).DisposeWith(disposables);

            this.OneWayBind(ViewModel, vm => vm.EmptyMessageVisible, view => view.NoRecordLabel.IsVisible).DisposeWith(disposables);

            this.BindCommand(ViewModel, vm => vm.NavigateBackCommand, view => view.BackBtn).DisposeWith(disposables);
        });
    }
}
