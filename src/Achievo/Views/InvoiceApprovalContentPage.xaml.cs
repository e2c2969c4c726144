/*
 * Shows a team's invoices awaiting approval as a list, with a row of status buttons that filter
 * it. The constructor builds a nested item template, creates the view model from the
 * approval-config id and loads every status. It then sets the localized captions and binds the
 * list, empty-state label and back button while the page is active. setSelectedStatus restyles the
 * buttons, reloads through ViewModel.GetInvoiceClaimApprovalList and remembers the status in
 * selectedStatus, so closing the filter popup can reload the same status. Tapping "view more" or
 * toggling a checkbox looks up a model by the control's ClassId and opens
 * InvoiceClaimApprovalPopupPage through Mopups.
 */
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.ViewModels;
using Mopups.Pages;
using Mopups.Services;
using Newtonsoft.Json.Linq;

using ReactiveUI;
using ReactiveUI.Maui;
using Sentry;
using System.Reactive.Disposables;

namespace ALNERIO.Achievo.Views;


[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class InvoiceApprovalContentPage : ReactiveContentPage<InvoiceApprovalContentPageViewModel>
{

    /// <summary>
    /// Highlight colour for the selected status button: the instance's primary colour as a hex
    /// string parsed by Color.FromArgb, or the fixed fallback when that string is null or empty.
    /// </summary>
    private Color brandColor = !string.IsNullOrEmpty(AppConstants.ApiUrl.InstanceInfoData.PrimaryColor) ?
   Color.FromArgb(AppConstants.ApiUrl.InstanceInfoData.PrimaryColor) :
   Color.FromArgb("#f7931e");

    /// <summary>
    /// Status currently applied to the list; an empty string means all statuses.
    /// </summary>
    string selectedStatus = "";

    /// <summary>
    /// Border and text colour given to every unselected status button by setSelectedStatus.
    /// </summary>
    Color colorGrey = !string.IsNullOrEmpty(AppConstants.ApiUrl.InstanceInfoData.PrimaryColor) ?
   Color.FromArgb(AppConstants.ApiUrl.InstanceInfoData.PrimaryColor) :
   Color.FromArgb("#ababab");
    public InvoiceApprovalContentPage(string guidClaimApprovalConfigId)
    {
        InitializeComponent();
        // An item is one invoice (Claim.InvoiceHistory); CreateInvoiceItemTemplate draws a row per
        // line of its ProductList (bindings of Claim.InvoiceProduct).
        invoiceHistoryListView.ItemTemplate = new DataTemplate(() =>
        {
            var products = new VerticalStackLayout();
            // Every invoice row is drawn by reusing the per-product template once per product.
            BindableLayout.SetItemTemplate(products, new DataTemplate(() =>
            {
                // CreateInvoiceItemTemplate yields a ViewCell, but a bindable layout needs a View.
                // The row is taken out, and the cell's View is cleared so the row is detached from
                // the throwaway cell before the stack layout adopts it.
                var cell = (ViewCell)CreateInvoiceItemTemplate().CreateContent();
                var row = cell.View;
                cell.View = null;
                return row;
            }));
            // The binding context is the invoice item of the outer ViewCell, so each invoice lists
            // its own ProductList.
            products.SetBinding(BindableLayout.ItemsSourceProperty, "ProductList");
            return new ViewCell { View = products };
        });

        // Must come before setSelectedStatus, which calls into ViewModel to load the list.
        ViewModel = new InvoiceApprovalContentPageViewModel(guidClaimApprovalConfigId);

        // An empty status takes the else branch of setSelectedStatus, highlighting All and loading
        // every invoice.
        setSelectedStatus("");

        lblMyTeamsInvoice.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextMyTeamsInvoice;
        BtnAll.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextAll;
        BtnSubmitted.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextBtnSubmitted;
        BtnRejected.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextBtnRejected;
        BtnApproved.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextBtnApproved;
        BtnChallenged.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextBtnChallenged;

        // Bindings are created each time the page activates and disposed when it deactivates.
        this.WhenActivated(disposable =>
        {

            try
            {
                this.OneWayBind(ViewModel, x => x.ListOfInvoice, x => x.invoiceHistoryListView.ItemsSource)
                .DisposeWith(disposable);

                // Two-way binding, so the empty-state label's visibility follows NoRecordMessage.
                this.Bind(ViewModel, x => x.NoRecordMessage, x => x.NoRecordLabel.IsVisible)
                .DisposeWith(disposable);

                this.OneWayBind(ViewModel, x => x.TheBackBtnCommand, v => v.BackBtn.Command)
                .DisposeWith(disposable);


            }
            catch (Exception)
            {
            }

        });

    }

    private void InvoiceDownload_Tapped(object sender, EventArgs e)
    {
    }

    private async void Filter_Tapped(object sender, EventArgs e)

    {
        try
        {
            // The handler is attached before the push so that closing the filter popup triggers a
            // reload.
            FilterPage popUp = new FilterPage("InvoiceHistory");
            popUp.Disappearing += PopupPage_Disappearing;
            await MopupService.Instance.PushAsync(popUp);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }

    }


    private void PopupPage_Disappearing(object sender, EventArgs e)
    {

        // When the shared filter settings mark the filter as cancelled, the list is left as it is.
        if (AppConstants.Settings.InvoiceHistoryFilter.isCancelledFilter)
        {
            return;
        }
        MainThread.BeginInvokeOnMainThread(() =>
        {
            // Reloads with the status of the highlighted filter button, so the selection is kept
            // after a filter change.
            ViewModel.GetInvoiceClaimApprovalList(selectedStatus);
        });

    }

    private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
    {
    }

    private async void ApprovalPopupPage_Disappearing(object sender, EventArgs e)
    {
    }

    private void BtnAll_Clicked(object sender, EventArgs e)
    {
        Button S = sender as Button;
        S.BackgroundColor = !string.IsNullOrEmpty(AppConstants.ApiUrl.InstanceInfoData.PrimaryColor) ?
  Color.FromArgb(AppConstants.ApiUrl.InstanceInfoData.PrimaryColor) :
  Color.FromArgb("#f7931e");
        // The tapped button's ClassId picks the status. For example, ClassId "rejected" highlights
        // BtnRejected and reloads with "rejected", while any unrecognized ClassId falls back to
        // All.
        setSelectedStatus(S.ClassId);
    }

    /// <summary>
    /// Resets all five buttons to white with colorGrey border and text. It then gives the matching
    /// button brandColor with white text and reloads the list for that status.
    /// </summary>
    private void setSelectedStatus(string status, string invoiceId = null)
    {
        selectedStatus = status;
        BtnChallenged.BackgroundColor = BtnAll.BackgroundColor = BtnSubmitted.BackgroundColor = BtnRejected.BackgroundColor = BtnApproved.BackgroundColor = Colors.White;
        BtnChallenged.BorderColor = BtnAll.BorderColor = BtnSubmitted.BorderColor = BtnRejected.BorderColor = BtnApproved.BorderColor = colorGrey;
        BtnChallenged.TextColor = BtnAll.TextColor = BtnSubmitted.TextColor = BtnRejected.TextColor = BtnApproved.TextColor = colorGrey;

        // Comparisons are exact and case-sensitive, so "Rejected" would fall through to the All
        // branch.
        if (status == "challenged")
        {
            BtnChallenged.BorderColor = BtnChallenged.BackgroundColor = brandColor;
            BtnChallenged.TextColor = Colors.White;
            BtnAll.BackgroundColor = Colors.White;
            BtnSubmitted.BackgroundColor = Colors.White;
            BtnRejected.BackgroundColor = Colors.White;
            BtnApproved.BackgroundColor = Colors.White;
            ViewModel.GetInvoiceClaimApprovalList(status);
        }
        else if (status == "submitted")
        {
            BtnChallenged.BackgroundColor = Colors.White;
            BtnAll.BackgroundColor = Colors.White;
            BtnSubmitted.BorderColor = BtnSubmitted.BackgroundColor = brandColor;
            BtnSubmitted.TextColor = Colors.White;
            BtnRejected.BackgroundColor = Colors.White;
            BtnApproved.BackgroundColor = Colors.White;
            ViewModel.GetInvoiceClaimApprovalList(status);
        }
        else if (status == "rejected")
        {
            BtnChallenged.BackgroundColor = Colors.White;
            BtnAll.BackgroundColor = Colors.White;
            BtnSubmitted.BackgroundColor = Colors.White;
            BtnRejected.BorderColor = BtnRejected.BackgroundColor = brandColor;
            BtnRejected.TextColor = Colors.White;
            BtnApproved.BackgroundColor = Colors.White;
            ViewModel.GetInvoiceClaimApprovalList(status);
        }
        else if (status == "approved")
        {
            BtnChallenged.BackgroundColor = Colors.White;
            BtnAll.BackgroundColor = Colors.White;
            BtnSubmitted.BackgroundColor = Colors.White;
            BtnRejected.BackgroundColor = Colors.White;
            BtnApproved.BorderColor = BtnApproved.BackgroundColor = brandColor;
            BtnApproved.TextColor = Colors.White;
            ViewModel.GetInvoiceClaimApprovalList(status);
        }
        else
        {
            // Unknown values are normalized to "". For example, "pending" leaves selectedStatus
            // empty, so a later filter reload also loads all statuses.
            selectedStatus = "";
            BtnChallenged.BackgroundColor = Colors.White;
            BtnAll.BorderColor = BtnAll.BackgroundColor = brandColor;
            BtnAll.TextColor = Colors.White;
            BtnSubmitted.BackgroundColor = Colors.White;
            BtnRejected.BackgroundColor = Colors.White;
            BtnApproved.BackgroundColor = Colors.White;
            ViewModel.GetInvoiceClaimApprovalList("");
        }
    }

    async void ViewMoreMultiple_Tapped(System.Object sender, Microsoft.Maui.Controls.TappedEventArgs e)
    {
        try
        {
            // A sender that is not a Label makes the ClassId read throw; the catch below logs it.
            Label Text1 = sender as Label;
            String classID = Text1.ClassId;

            // The label's ClassId is the key the view model uses to find the invoice's products.
            var listviewProduct = ViewModel.listviewProduct(classID);

            // The view-more paths pass an empty third argument, unlike the checkbox path.
            InvoiceClaimApprovalPopupPage popUp = new InvoiceClaimApprovalPopupPage(listviewProduct, listviewProduct.invoiceNumber, "");
            popUp.Disappearing += ApprovalPopupPage_Disappearing;
            await MopupService.Instance.PushAsync(popUp);

            Console.WriteLine(listviewProduct);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    async void ViewMore_Tapped(System.Object sender, Microsoft.Maui.Controls.TappedEventArgs e)
    {
        try
        {
            Label Text = sender as Label;
            String classID = Text.ClassId;
            // Same flow as ViewMoreMultiple_Tapped, but the model comes from ViewModel.ListView.
            var model = ViewModel.ListView(classID);
            InvoiceClaimApprovalPopupPage popUp = new InvoiceClaimApprovalPopupPage(model, model.invoiceNumber, "");
            popUp.Disappearing += ApprovalPopupPage_Disappearing;
            await MopupService.Instance.PushAsync(popUp);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    /// <summary>
    /// CheckedChanged fires on both checking and unchecking, so the popup opens either way.
    /// </summary>
    async void CheckBox_CheckedChanged(System.Object sender, Microsoft.Maui.Controls.CheckedChangedEventArgs e)
    {
        try
        {

            CheckBox CheckBox = sender as CheckBox;
            String invoiceId = CheckBox.ClassId;


            var SelectionCheckBoxProduct = ViewModel.listviewCheckBoxProduct(invoiceId);

            // The checkbox's ClassId is passed as both the lookup key and the third popup
            // argument.
            InvoiceClaimApprovalPopupPage popUp = new InvoiceClaimApprovalPopupPage(SelectionCheckBoxProduct, SelectionCheckBoxProduct.invoiceNumber, invoiceId);
            popUp.Disappearing += ApprovalPopupPage_Disappearing;
            await MopupService.Instance.PushAsync(popUp);


            Console.WriteLine(SelectionCheckBoxProduct);

        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }




}
