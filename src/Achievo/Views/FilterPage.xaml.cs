using ALNERIO.Achievo.Constants;
using static ALNERIO.Achievo.Models.Claim;
using Mopups.Pages;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace ALNERIO.Achievo.Views;

public partial class FilterPage : PopupPage
{
    /// <summary>
    /// Chooses which filter sections the constructor shows: "InvoiceHistory", "CouponHistory",
    /// "SalesClaim", or any other value for the default claim layout.
    /// </summary>
    public string PageName { get; set; }

    public string SelectedStatus { get; set; } = string.Empty;
    public string SelectedCouponHistoryStatus { get; set; } = string.Empty;
    public string SelectedMonthOfSale { get; set; } = string.Empty;
    public string SelectedMonthOfClaim { get; set; } = string.Empty;
    /// <summary>
    /// Falls back to a fixed orange when the instance info has no primary colour; a null or empty
    /// value is never passed to Color.FromArgb.
    /// </summary>
    private Color brandColor = string.IsNullOrEmpty(AppConstants.ApiUrl.InstanceInfoData.PrimaryColor) ? Color.FromArgb("#f7931e") : Color.FromArgb(AppConstants.ApiUrl.InstanceInfoData.PrimaryColor);
    private Color GrayColor = Color.FromArgb("#7c7c7c");
    public string Month1 { get => month1; set => month1 = value; }
    public string Month2 { get => month2; set => month2 = value; }
    public string Month3 { get => month3; set => month3 = value; }
    public string Month4 { get => month4; set => month4 = value; }
    public string Month5 { get => month5; set => month5 = value; }
    public string Month6 { get => month6; set => month6 = value; }
    private string month1 = "";
    private string month2 = "";
    private string month3 = "";
    private string month4 = "";
    private string month5 = "";
    private string month6 = "";

    /// <summary>
    /// Format strings for sending dates as UTC text: "from" dates get midnight, for example
    /// 2024-03-05 becomes "2024-03-05T00:00:00Z", and "to" dates get noon.
    /// </summary>
    private string isoTimezone = "yyyy-MM-dd'T'00:00:00'Z'";
    private string isoToTimezone = "yyyy-MM-dd'T'12:00:00'Z'";


    public DateTime ClaimFromDate { get; set; }
    public DateTime ClaimToDate { get; set; }
    public DateTime SaleFromDate { get; set; }
    public DateTime SaleToDate { get; set; }
    public DateTime CouponClaimedDate { get; set; }

    public FilterPage(string pageName)
    {
        InitializeComponent();
        // A coupon claim date later than today can never be picked.
        CouponClaimDatePicker.MaximumDate = DateTime.Now;
        if (Application.Current.PlatformAppTheme == AppTheme.Dark)
        {
            this.filterFrame.BackgroundColor = Color.FromHex("#121212");
        }
        else
        {
            this.filterFrame.BackgroundColor = Colors.White;
        }
        PageName = pageName;
        // The five buttons show the five months before the current one, oldest first, as the
        // full month name and two-digit year that setSelectedMonthOfClaim parses back.
        SaleMonth1.Text = ClaimMonth1.Text = DateTime.Now.AddMonths(-5).ToString("MMMM yy");
        SaleMonth2.Text = ClaimMonth2.Text = DateTime.Now.AddMonths(-4).ToString("MMMM yy");
        SaleMonth3.Text = ClaimMonth3.Text = DateTime.Now.AddMonths(-3).ToString("MMMM yy");
        SaleMonth4.Text = ClaimMonth4.Text = DateTime.Now.AddMonths(-2).ToString("MMMM yy");
        SaleMonth5.Text = ClaimMonth5.Text = DateTime.Now.AddMonths(-1).ToString("MMMM yy");
        SaleChooseDate.Text = ClaimChooseDate.Text = "Choose Date";


        // These maxima use the UTC form of the current time, while the coupon picker above uses
        // local time, so near midnight the two limits can fall on different days.
        ToDatePickerClaim.MaximumDate = DateTime.Now.ToUniversalTime();
        FromDatePickerClaim.MaximumDate = DateTime.Now.ToUniversalTime();
        FromDatePickerSales.MaximumDate = DateTime.Now.ToUniversalTime();
        ToDatePickerSales.MaximumDate = DateTime.Now.ToUniversalTime();

        // Both calls run while the selected months are still empty, so each only sets its date
        // block's visibility from the false flag.
        setSelectedMonthOfSale(SelectedMonthOfSale, Colors.White, GrayColor, false);
        setSelectedMonthOfClaim(SelectedMonthOfClaim, Colors.White, GrayColor, false);

        searchBySaledID.Text = AppConstants.ApiUrl.SelectedCultureTrans.SearchBySaledID;
        txtStatus.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextStatus;
        status.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextStatus;
        submitstatus.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextBtnSubmitted;
        challengestatus.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextBtnChallenged;
        approvestatus.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextBtnApproved;
        rejectstatus.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextBtnRejected;
        usedstatus.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextUsed;
        failedstatus.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextFailed;
        invalidstatus.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextInvalid;
        notyetactivestatus.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextNotYetActive;
        inactivestatus.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextCouponInactive;
        expiredstatus.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextCouponExpired;
        textSearchByProductID.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextSearchByProductId;
        searchBySKUs.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextSearchBySKUs;
        textDateOfClaim.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextDateOfClaim;
        textMonthOfSale.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextMonthOfSale;
        textMonthOfClaim.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextMonthOfClaim;
        btnApply.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextBtnApply;
        btnClearAll.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextBtnClearAll;

        // Only the invoice history layout loads the product list; the other layouts do not call
        // GetProduct.
        if (PageName == "InvoiceHistory")
        {
            this.salesIdEntry.IsVisible = false;
            this.InvoiceHistoryStatus.IsVisible = true;
            this.InvoiceCouponStatus.IsVisible = false;
            invoiceNoLabel.Text = AppConstants.ApiUrl.SelectedCultureTrans.SearchByInvoiceNo;
            invoiceNoLabel.FontAttributes = FontAttributes.Bold;
            InvoiceNo.Placeholder = AppConstants.ApiUrl.SelectedCultureTrans.TextInvoiceNo;
            this.ProductIDEntry.IsVisible = false;
            this.ProductIDPicker.IsVisible = true;
            this.ClaimDateBlock.IsVisible = true;
            this.SaleDateBlock.IsVisible = true;
            this.CouponClaimDate.IsVisible = false;
            GetProduct();
        }
        else if (PageName == "CouponHistory")
        {
            this.InvoiceCouponStatus.IsVisible = true;
            this.salesIdEntry.IsVisible = false;
            this.InvoiceHistoryStatus.IsVisible = false;
            invoiceNoLabel.Text = AppConstants.ApiUrl.SelectedCultureTrans.SearchByCouponCode;
            invoiceNoLabel.FontAttributes = FontAttributes.Bold;
            InvoiceNo.Placeholder = AppConstants.ApiUrl.SelectedCultureTrans.CouponCodeTrans;
            this.ProductIDEntry.IsVisible = true;
            this.ProductIDPicker.IsVisible = false;
            this.ClaimDateBlock.IsVisible = false;
            this.SaleDateBlock.IsVisible = false;
            this.CouponClaimDate.IsVisible = true;
            // Coupon history keeps only the used and failed statuses in view and hides the four
            // coupon-state buttons.
            this.invalidstatus.IsVisible = false;
            this.notyetactivestatus.IsVisible = false;
            this.inactivestatus.IsVisible = false;
            this.expiredstatus.IsVisible = false;
        }
        else
        {
            this.salesIdEntry.IsVisible = true;
            this.InvoiceHistoryStatus.IsVisible = false;
            this.InvoiceCouponStatus.IsVisible = false;
            invoiceNoLabel.Text = AppConstants.ApiUrl.SelectedCultureTrans.SearchByInvoiceNo;
            invoiceNoLabel.FontAttributes = FontAttributes.Bold;
            InvoiceNo.Placeholder = AppConstants.ApiUrl.SelectedCultureTrans.TextInvoiceNo;
            this.ProductIDEntry.IsVisible = false;
            this.ProductIDPicker.IsVisible = true;
            this.ClaimDateBlock.IsVisible = true;
            this.SaleDateBlock.IsVisible = true;
            this.CouponClaimDate.IsVisible = false;
        }
        // Runs after the chain above, so for "SalesClaim" it overrides the default branch: it
        // hides the product picker, the claim date and the sales ID entry, turns the search box
        // into a free search term and shows the invoice status group.
        if (pageName == "SalesClaim"){
            this.ProductIDPicker.IsVisible = TheClaimDate.IsVisible = this.ClaimDateBlock.IsVisible = this.salesIdEntry.IsVisible = false;
            invoiceNoLabel.Text = AppConstants.ApiUrl.SelectedCultureTrans.SearchTerm;
            InvoiceNo.Placeholder = AppConstants.ApiUrl.SelectedCultureTrans.SearchTerm;
            invoiceNoLabel.FontAttributes = FontAttributes.Bold;
            this.InvoiceHistoryStatus.IsVisible = true;
        }
    }

    /// <summary>
    /// Async void, so the constructor does not wait for it; the picker fills in whenever both
    /// requests finish, and it stays empty if anything fails along the way.
    /// </summary>
    private async void GetProduct()
    {
        // Both branches of the conditional give the same menu type, so the config always comes
        // from the invoice claim submission menu.
        string menuType = PageName == "InvoiceHistory" ? "invoiceClaimSubmission" : "invoiceClaimSubmission";
        var menuItem = Constants.Data.MenuList?.Where(x => x.MenuType.Equals(menuType)).FirstOrDefault();
        // With no matching menu entry the request is sent with an empty GUID.
        var menuGuid = menuItem != null ? Util.StringUtil.ExtractGuid(menuItem.Url) : string.Empty;
        var response = await App.claimService.GetClaimConfigAsync(menuGuid);
        if (response != null)
        {
            if (response.StatusCode.Equals(HttpStatusCode.OK))
            {
                try
                {
                    var claimConfiguration = JsonConvert.DeserializeObject<ClaimConfiguration>(response.Content);
                    // Products are only loaded when the claim configuration requires an invoice
                    // upload; otherwise the picker keeps no items.
                    if (claimConfiguration != null && claimConfiguration.cliamRequiresInvoiceUpload)
                    {
                        string productMasterId = claimConfiguration.ProductMasterId;
                        // The product list is requested with the GUID of the claim history menu,
                        // not the submission menu used for the config.
                        var menuItem2 = Constants.Data.MenuList?.Where(x => x.MenuType.Equals("invoiceClaimHistory")).FirstOrDefault();
                        var menuGuid2 = menuItem2 != null ? Util.StringUtil.ExtractGuid(menuItem2.Url) : string.Empty;
                        var responseProducts = await App.claimService.GetClaimProducts(productMasterId, menuGuid2);
                        // This response is read without a null check, unlike the config response;
                        // any exception here is caught and written to the console.
                        if (responseProducts.StatusCode.Equals(HttpStatusCode.OK))
                        {
                            var products = JsonConvert.DeserializeObject<List<Models.Claim.Product>>(responseProducts.Content);
                            // The picker lists each product's external identifier, so a chosen
                            // item is that identifier and not a product object.
                            var values = products.Select(p => p.externalIdentifier).ToList();
                            productpicker.ItemsSource = values;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            }
        }
    }
    /// <summary>
    /// Each date handler copies the picker's date into its property, so the properties hold the
    /// last picked values and stay at DateTime's default until a date is picked.
    /// </summary>
    private void To_DateSelectedSales(object sender, DateChangedEventArgs e)
    {
        SaleToDate = ToDatePickerSales.Date.Value;
    }
    private void From_DateSelectedSales(object sender, DateChangedEventArgs e)
    {
        SaleFromDate = FromDatePickerSales.Date.Value;
    }

    private void To_DateSelectedClaim(object sender, DateChangedEventArgs e)
    {
        ClaimToDate = ToDatePickerClaim.Date.Value;
    }
    private void From_DateSelectedClaim(object sender, DateChangedEventArgs e)
    {
        ClaimFromDate = FromDatePickerClaim.Date.Value;

    }
    /// <summary>
    /// The month value is expected to be a comma-separated string whose first part names the month
    /// slot. The sale date block is shown for any slot except "Month1"; with an empty value,
    /// visibility follows isSelected.
    /// </summary>
    private void setSelectedMonthOfSale(string monthOfSale, Color bgColor, Color textColor, bool isSelected)
    {
        if (!string.IsNullOrEmpty(monthOfSale))
        {
            var month = monthOfSale.Split(',')[0];
            if (month != "Month1")
            {
                TheSaleDate.IsVisible = true;
            }
        }
        else
        {
            TheSaleDate.IsVisible = isSelected;
        }
    }
}
