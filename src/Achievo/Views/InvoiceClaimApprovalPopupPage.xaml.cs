/*
 * Shows a popup for approving or rejecting an invoice claim. The constructor picks the frame
 * colour from the platform theme and chooses between a two-button and a single-button layout from
 * the disable flags. It fills the labels and binds either the whole product list or only the
 * products of one line item. It stores the invoice in currentInvoiceHistory, which both button
 * handlers read. Each handler asks for confirmation, calls
 * App.claimService.SubmitClaimApproveReject, shows a toast and closes the popup through
 * MopupService.
 */
using ALNERIO.Achievo.Models;
using static ALNERIO.Achievo.Models.Claim;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Mopups.Pages;
using Mopups.Services;
using Acr.UserDialogs;
using ALNERIO.Achievo.DependencyServices;
using System.Text.Json;
using System.Globalization;

namespace ALNERIO.Achievo.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class InvoiceClaimApprovalPopupPage : PopupPage
{
    /// <summary>
    /// A non-empty lineItemId narrows the list to that line item and shows the rejection container;
    /// otherwise all products are listed and the container is hidden.
    /// </summary>
    public InvoiceClaimApprovalPopupPage(InvoiceHistory invoiceHistory, string invoiceNumber, string lineItemId)
    {
        InitializeComponent();
        BindingContext = this;
        // The theme is read once here, so a later theme change does not recolour an open popup.
        if(Microsoft.Maui.Controls.Application.Current.PlatformAppTheme == AppTheme.Dark)
        {
            approvalFrame.BackgroundColor = Microsoft.Maui.Graphics.Color.FromHex("#121212");
        }
        else
        {
            approvalFrame.BackgroundColor = Microsoft.Maui.Graphics.Colors.White;
        }
        // The buttons in both layouts follow the same flag, so whichever layout is visible shows
        // the same allowed actions.
        ApproveBtn.IsVisible = ApproveBtnSingle.IsVisible = !invoiceHistory.disableApprove;
        RejectBtn.IsVisible = RejectBtnSingle.IsVisible = !invoiceHistory.disableReject;
        // The two-button row is used only when both actions are allowed; otherwise the single
        // layout shows one button, or none if both are disabled.
        if (!invoiceHistory.disableApprove && !invoiceHistory.disableReject)
        {
            ButtonView.IsVisible = true;
            SingleButtonView.IsVisible = false;
        }
        else
        {
            ButtonView.IsVisible = false;
            SingleButtonView.IsVisible = true;
        }
        // The reason entry only matters for rejection, so it is hidden whenever rejecting is
        // disabled.
        TheRejectReasonSection.IsVisible = !invoiceHistory.disableReject;
        currentInvoiceHistory = invoiceHistory;
        CultureInfo culture = new CultureInfo(Global.userdata.culture);
        NumberFormatInfo numberFormatInfo = new NumberFormatInfo();
        if (!string.IsNullOrEmpty(lineItemId))
        {
            List<InvoiceProduct> filteredProduct = invoiceHistory.ProductList.Where(x => x.lineItemID == lineItemId)?.ToList();
            ApprovalProductList = filteredProduct;
            // Each row gets 110 units of height: two matching products give a HeightRequest of
            // 220.
            invoiceApprovalListView.HeightRequest = filteredProduct != null ? filteredProduct.Count * 110 : 0;
            RejectionContainer.IsVisible = true;
        }
        else
        {
            // The same 110-per-row rule applies to the full list: three products give 330, and a
            // null list gives 0.
            invoiceApprovalListView.HeightRequest = invoiceHistory.ProductList != null ? invoiceHistory.ProductList.Count * 110 : 0;
            RejectionContainer.IsVisible = false;
            ApprovalProductList = invoiceHistory.ProductList;
        }
        numberFormatInfo.CurrencyGroupSeparator = ",";
        numberFormatInfo.CurrencySymbol = "₹";
        Status.Text = invoiceHistory.status;
        Status.BackgroundColor = invoiceHistory.FrameBgColor;
        Status.TextColor = invoiceHistory.StatusTextColor;
        InvoiceNumber.Text = invoiceNumber;
        InvoiceID = invoiceHistory.invoiceId;
        // The "dd MMM" pattern gives day plus abbreviated month, such as "05 Mar", with the month
        // name taken from the current thread culture.
        InvoiceDate.Text = $"{invoiceHistory.dateOfSale.ToString("dd MMM")}";
        TheClaimedDate.Text = $"on {invoiceHistory.claimedDate.ToString("dd MMM")}";
        TheClaimedUser.Text = $"{invoiceHistory.userName}";

        int approveValue = Convert.ToInt32(invoiceHistory.value);
        int quantity = Convert.ToInt32(invoiceHistory.quantity);
        // Only a null remarks value hides the container; an empty string still shows it, with
        // empty text.
        RemarksContainer.IsVisible = invoiceHistory.remarks != null;
        RemarksSection.Text = invoiceHistory.remarks != null ? invoiceHistory.remarks.ToString() : "";
        invoiceApprovalListView.ItemsSource = ApprovalProductList;
        getProfileImage();
    }

    async void ApproveInvoice(object s, EventArgs e)
    {
        try
        {
            // Confirm returns at once; the request runs later in OnAction, and only when the user
            // accepts.
            ConfirmConfig confirmConfig = new ConfirmConfig()
            {
                Title = "Confirm",
                Message = $"Are you sure,you want to Approve this claim?",
                OnAction = async (result) =>
                {
                    if (result)
                    {
                        ServiceResponse sr = await App.claimService.SubmitClaimApproveReject(currentInvoiceHistory.invoiceId, currentInvoiceHistory.lineItemID, "Approved", null);
                        // Both 200 and 202 count as success; on success with null Content, no
                        // toast is shown and the popup stays open.
                        if (sr.StatusCode == System.Net.HttpStatusCode.OK || sr.StatusCode == System.Net.HttpStatusCode.Accepted)
                        {
                            if (sr.Content != null)
                            {
                                DependencyService.Get<IToast>().ShowToastMsg("Invoice Approved successfully!");
                                await MopupService.Instance.PopAsync(true);
                            }
                        }
                        else
                        {
                            DependencyService.Get<IToast>().ShowToastMsg("Invoice Approve failed!");
                            await MopupService.Instance.PopAsync(true);
                        }
                    }
                }
            };
            UserDialogs.Instance.Confirm(confirmConfig);
        }
        catch (Exception ex)
        {
            // This catch only covers building and showing the dialog, because the async OnAction
            // callback runs as a separate async void lambda after this method has returned.
            Console.WriteLine(ex);
        }
    }

    async void RejectInvoice(object s, EventArgs e)
    {
        try
        {
            // The reason is required before the dialog appears; whitespace-only text passes, since
            // only null or empty is rejected.
            if (string.IsNullOrEmpty(rejectReason.Text))
            {
                DependencyService.Get<IToast>().ShowToastMsg("Reject Reason is mandatory for rejecting the claim!");
                return;
            }
            ConfirmConfig confirmConfig = new ConfirmConfig()
            {
                Title = "Confirm",
                OkText= "Confirm",
                CancelText= "Cancel",
                Message = $"Are you sure,you want to Reject this claim?",
                OnAction = async (result) =>
                {
                    if (result)
                    {
                        // The reason is checked again because the entry can be cleared while the
                        // dialog is open.
                        if (!string.IsNullOrEmpty(rejectReason.Text))
                        {
                            // The reason text goes as the last argument; the approve path passes
                            // null there.
                            ServiceResponse sr = await App.claimService.SubmitClaimApproveReject(currentInvoiceHistory.invoiceId, currentInvoiceHistory.lineItemID, "Rejected", rejectReason.Text);
                            // Unlike approval, a null Content here counts as failure, so the popup
                            // always closes after a completed request.
                            if ((sr.StatusCode == System.Net.HttpStatusCode.OK || sr.StatusCode == System.Net.HttpStatusCode.Accepted) && sr.Content != null)
                            {
                                DependencyService.Get<IToast>().ShowToastMsg("Invoice Rejected successfully!");
                                await MopupService.Instance.PopAsync(true);
                            }
                            else
                            {
                                DependencyService.Get<IToast>().ShowToastMsg("Invoice Reject failed!");
                                await MopupService.Instance.PopAsync(true);
                            }
                        }
                        else
                        {
                            DependencyService.Get<IToast>().ShowToastMsg("Reject Reason Is Mandatory");
                        }
                    }
                }
            };
            UserDialogs.Instance.Confirm(confirmConfig);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }
    /// <summary>
    /// Sets the fixed "userx.png" image on profileBtn.
    /// </summary>
    async void getProfileImage()
    {
        try
        {
            profileBtn.Source = "userx.png";
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }
}
