/*
 * Code-behind for the invoice entry page: the constructor builds a fresh view model and then
 * follows one of two start-up paths depending on the static resubmit flag. On resubmission it
 * takes the invoice and line item ids from the id argument and starts an async claim configuration
 * request, which stores a product master id in shared settings and then calls getClaimProducts.
 * Otherwise getAdditionalItems is called. Each time the page activates, its labels, entries,
 * lists, visibility flags and commands are bound to view model properties, and the bindings are
 * released when the page deactivates.
 */
using ALNERIO.Achievo.ViewModels;
using static ALNERIO.Achievo.Models.InvoiceClaim;
using ALNERIO.Achievo.Constants;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using ALNERIO.Achievo.Models;
using Plugin.Multilingual;
using static ALNERIO.Achievo.Models.Claim;
using static ALNERIO.Achievo.Models.InvoiceSubsmissionRequestModel.InvoiceSubmissionRequest;
using static ALNERIO.Achievo.Models.InvoiceSubsmissionRequestModel;
using ReactiveUI;
using ReactiveUI.Maui;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using DynamicData.Binding;
using Microsoft.Maui.Layouts;
using DynamicData;
using Microsoft.Maui;
using System.Net;
using Microsoft.Maui.Controls.Shapes;
using System.Drawing;
using Color = Microsoft.Maui.Graphics.Color;


namespace ALNERIO.Achievo.Views;

public partial class AddInvoicePage : ReactiveContentPage<AddInvoicePageViewModel>
{
    public string invoiceResubmitId { get; set; } = "";
    public string lineItemResubmitId { get; set; } = "";
    StackLayout OuterLayout = new StackLayout();
    public List<InvoiceSubsmissionRequestModel.FieldArray> AdditionLineItemFields = new List<InvoiceSubsmissionRequestModel.FieldArray>();
    public List<InvoiceSubsmissionRequestModel.FieldArray> additionHeaderFields = new List<InvoiceSubsmissionRequestModel.FieldArray>();
    public List<InvoiceSubsmissionRequestModel.FieldArray> additionResubmitHeaderFields = new List<InvoiceSubsmissionRequestModel.FieldArray>();
    public ObservableCollection<orgList> orgDataVal = new ObservableCollection<orgList>();
    public ObservableCollection<getProductListDetails> getProducts = new ObservableCollection<getProductListDetails>();
    private string entryDealerText = string.Empty;
    private string selectedDealer = string.Empty;
    public AddInvoicePage(SalesLineItem? selectedProduct = null, string id = "")
    {
        InitializeComponent();

        // The view model must exist before the resubmit branch runs, because that branch writes
        // the resubmit ids straight into it.
        ViewModel = new AddInvoicePageViewModel();

        // A static flag picks the path, so the page only knows it is resubmitting if the flag was
        // set before the page was constructed.
        if (AppConstants.resubmit)
        {
            if (!string.IsNullOrEmpty(id))
            {
                // Expects the form "invoiceId,lineItemId". For "12,34" the invoice id becomes "12"
                // and the line item id "34". If there is no comma, ids[1] throws an
                // IndexOutOfRangeException.
                string[] ids = id.Split(",");
                // The chained assignment gives the page property and the view model the same
                // value.
                ViewModel.invoiceResubmitId = invoiceResubmitId = ids[0];
                ViewModel.lineItemResubmitId = lineItemResubmitId = ids[1];
            }
            // The call is not awaited, so the constructor returns and the bindings are set up
            // while the request is still running.
            getClaimConfigInfo();
        }
        else
        {
            getAdditionalItems();
        }

      
        // Every binding is tied to this activation's disposable, so it is removed on deactivation
        // and created again on the next activation.
        this.WhenActivated(disposable =>
        {


                // Two-way binds move text both ways, so a change made on either the label or the
                // view model property shows up on the other.
                this.Bind(ViewModel, ViewModel => ViewModel.HeaderText, View => View.HeaderText.Text).DisposeWith(disposable);
                this.Bind(ViewModel, ViewModel => ViewModel.AddInvoiceSubmit, View => View.AddInvoiceSubmit.Text).DisposeWith(disposable);
                this.Bind(ViewModel, ViewModel => ViewModel.InvoicePicText, View => View.InvoicePicText.Text).DisposeWith(disposable);
                this.Bind(ViewModel, ViewModel => ViewModel.UploadInvoiceText, View => View.UploadInvoiceText.Text).DisposeWith(disposable);
                this.Bind(ViewModel, ViewModel => ViewModel.InNumberText, View => View.InNumberText.Text).DisposeWith(disposable);
                this.Bind(ViewModel, ViewModel => ViewModel.invnumberPH, View => View.invnumber.Placeholder).DisposeWith(disposable);
                this.Bind(ViewModel, ViewModel => ViewModel.InDateText, View => View.InDateText.Text).DisposeWith(disposable);
                this.Bind(ViewModel, ViewModel => ViewModel.invoiceDateEntryPH, View => View.invoiceDateEntry.Placeholder).DisposeWith(disposable);
                this.Bind(ViewModel, ViewModel => ViewModel.AddProductLabel, View => View.AddProductLabel.Text).DisposeWith(disposable);
                this.Bind(ViewModel, ViewModel => ViewModel.AddProdText, View => View.AddProdText.Text).DisposeWith(disposable);
                this.Bind(ViewModel, ViewModel => ViewModel.txtAmtPH, View => View.txtAmt.Placeholder).DisposeWith(disposable);
                this.Bind(ViewModel, ViewModel => ViewModel.TotAmtText, View => View.TotAmtText.Text).DisposeWith(disposable);


                // Commands are bound one way because the view only reads them and never writes a
                // command back.
                this.OneWayBind(ViewModel, ViewModel => ViewModel.SubmitInvoiceCommand, View => View.AddInvoiceSubmit.Command).DisposeWith(disposable);
                this.Bind(ViewModel, ViewModel => ViewModel.InvoiceNumber, View => View.invnumber.Text).DisposeWith(disposable);
                this.Bind(ViewModel, ViewModel => ViewModel.InvoiceDateEntryText, View => View.invoiceDateEntry.Text).DisposeWith(disposable);
                this.Bind(ViewModel, ViewModel => ViewModel.InvoiceAmount, View => View.txtAmt.Text).DisposeWith(disposable);
                // Whether submitting is allowed is decided in the view model through
                // SubmitBtnEnable and reaches the button through this binding.
                this.Bind(ViewModel, ViewModel => ViewModel.SubmitBtnEnable, View => View.AddInvoiceSubmit.IsEnabled).DisposeWith(disposable);

                this.OneWayBind(ViewModel, ViewModel => ViewModel.AddNewProductCommand, View => View.AddProduct.Command).DisposeWith(disposable);
                // Both AddProduct and AddItem run the same add-product command.
                this.OneWayBind(ViewModel, ViewModel => ViewModel.AddNewProductCommand, View => View.AddItem.Command).DisposeWith(disposable);

                this.OneWayBind(ViewModel, ViewModel => ViewModel.InvoiceFileList, View => View.InvoiceFileList.ItemsSource).DisposeWith(disposable);
                this.Bind(ViewModel, ViewModel => ViewModel.InvoiceFileListHeight, View => View.InvoiceFileList.HeightRequest).DisposeWith(disposable);
                // InvoiceFileListVisible drives the file list grid here and invoicePicAdd a few
                // lines below, so the two always show and hide together.
                this.Bind(ViewModel, ViewModel => ViewModel.InvoiceFileListVisible, View => View.InvoiceFileListGrid.IsVisible).DisposeWith(disposable);

                this.Bind(ViewModel, ViewModel => ViewModel.AddInvoiceFileVisible, View => View.AddInvoice.IsVisible).DisposeWith(disposable);
                this.Bind(ViewModel, ViewModel => ViewModel.InvoiceFileListVisible, View => View.invoicePicAdd.IsVisible).DisposeWith(disposable);

                this.OneWayBind(ViewModel, ViewModel => ViewModel.LineItemCollection, View => View.lstLineItems.ItemsSource).DisposeWith(disposable);
                this.Bind(ViewModel, ViewModel => ViewModel.ProductListHeight, View => View.lstLineItems.HeightRequest).DisposeWith(disposable);
                // FrameColor also colours addProductFormContents below, through a one-way bind, so
                // the line item list and the form share a background.
                this.Bind(ViewModel, ViewModel => ViewModel.FrameColor, View => View.lstLineItems.BackgroundColor).DisposeWith(disposable);
                this.Bind(ViewModel, ViewModel => ViewModel.AddItemsVisible, View => View.AddItems.IsVisible).DisposeWith(disposable);

                this.Bind(ViewModel, ViewModel => ViewModel.AddProductVisible, View => View.AddProductLabel.IsVisible).DisposeWith(disposable);
                this.Bind(ViewModel, ViewModel => ViewModel.AddProductVisible, View => View.AddProductFrame.IsVisible).DisposeWith(disposable);

                this.OneWayBind(ViewModel, ViewModel => ViewModel.FrameColor, View => View.addProductFormContents.BackgroundColor).DisposeWith(disposable);
                               

        });
    }

    /// <summary>
    /// Because this is async void, the caller cannot await it or see its errors. Any exception,
    /// including one from the request or from deserializing, is written to the console and
    /// swallowed.
    /// </summary>
    async void getClaimConfigInfo()
    {
        try
        {
            ServiceResponse claimConfigInfo = await App.claimService.GetClaimConfigInfo(AppConstants.Settings.InvoiceClaimConfig);
            // If the status is not OK or the content is null, nothing is stored and
            // getClaimProducts is not called.
            if (claimConfigInfo.StatusCode == HttpStatusCode.OK && claimConfigInfo.Content != null)
            {
                // The product master id goes into shared static settings before getClaimProducts
                // is called, so it is in place when that call starts.
                AppConstants.Settings.InvoiceClaimProductMasterID = JsonConvert.DeserializeObject<ClaimConfiguration>(claimConfigInfo.Content).ProductMasterId;
                getClaimProducts();
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }
}
