using Microsoft.Maui.Controls;
using ALNERIO.Achievo.Models;

namespace ALNERIO.Achievo.Views;

/// <summary>
/// The named controls of the page, built and assigned by InitializeComponent
/// (Elnefen/Views/AddInvoicePage.xaml.cs), and the state the additional-field code shares.
/// </summary>
public partial class AddInvoicePage
{
    private ImageButton backBtn;
    private Label HeaderText;
    private Button AddInvoiceSubmit;
    private Label InvoicePicText;
    private Image invoicePicAdd;
    private TapGestureRecognizer AddInvoiceMore;
    private StackLayout AddInvoice;
    private TapGestureRecognizer uploadInvoice;
    private Label UploadInvoiceText;
    private Grid InvoiceFileListGrid;
    private ListView InvoiceFileList;
    private Label InNumberText;
    private Entry invnumber;
    private Label InDateText;
    private Entry invoiceDateEntry;
    private DatePicker invoicedate;
    private Label AddProductLabel;
    private Frame AddProductFrame;
    private TapGestureRecognizer AddProduct;
    private Label AddProdText;
    private Grid AddItems;
    private Span productCount;
    private TapGestureRecognizer AddItem;
    private ListView lstLineItems;
    private Label TotAmtText;
    private Entry txtAmt;
    private Frame addProductFormContents;

    /// <summary>The header and line-item field definitions of the claim configuration.</summary>
    private InvoiceSubsmissionRequestModel.InvoiceClaimField Additionfield;
    /// <summary>True when the configuration defines line-item fields.</summary>
    private bool isProductAdditionalField;
    /// <summary>The claim being filled in: its configuration, header attributes and invoice number.</summary>
    private InvoiceSubsmissionRequestModel.InvoiceSubmissionRequest requestPayLoad;
}
