/*
 * Popup that takes a challenge reason from the user, sends it to the claim service and then closes
 * itself through MopupService. The constructor decides which submit handler the single button
 * runs. For the page name "Invoice", the id string is split into an invoice id and a line item id,
 * and the invoice approve/reject call is made with status "Challenged". Any other page name sends
 * the whole id to the sales claim submit call. Both handlers reject an empty reason with a toast,
 * and they write exceptions to the console.
 */
using System;
using System.Net;
using Microcharts;
using ALNERIO.Achievo.Models;
using System.Net.Http.Json;
using Net = System.Net.Http;
using static ALNERIO.Achievo.Models.Global;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Platform;
using Microsoft.Maui.Storage;
using SkiaSharp;
using static ALNERIO.Achievo.Models.Claim;
using ALNERIO.Achievo.DependencyServices;
using Akavache;
using CommunityToolkit.Maui;
using Mopups.Animations;
using Mopups.Enums;
using Mopups.Pages;
using Mopups.Services;
namespace ALNERIO.Achievo.Views;

public partial class ChallengePopupPage : PopupPage
{
    private string saleID = "";
    public string pName = string.Empty;
    public string invoiceId = string.Empty;
    public string lineItemId = string.Empty;
    public ChallengePopupPage(string saleId, string pageName)
	{
        saleID= saleId;
        pName= pageName;
        InitializeComponent();
        if (!string.IsNullOrEmpty(pageName) && pageName== "Invoice")
        {
            InvoicePage.Clicked += InvoicePage_Clicked;
            // The id string is expected in the form "invoiceId,lineItemId". For example, "12,7"
            // gives invoiceId "12" and lineItemId "7".
            string[] splittedString = saleId.Split(",");
            invoiceId = splittedString[0];
            lineItemId = splittedString[1];
        }
        else
        {
            // Any other page name, including null or empty, wires the button to the sales claim
            // challenge, which uses saleID unchanged.
            InvoicePage.Clicked += Button_Clicked;
        }
    }

    private async void InvoicePage_Clicked(object sender, EventArgs e)
    {
        try
        {
            string reason = TheReason.Text;
            if (string.IsNullOrEmpty(reason))
            {
                DependencyService.Get<IToast>().ShowToastMsg("Please enter a valid reason!");
                return;
            }
            var response = await App.claimService.SubmitClaimApproveReject(invoiceId, lineItemId, "Challenged", reason);
            // The popup closes only when the status is 200 or 202 and Content is not null.
            // Otherwise it stays open.
            if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Accepted)
            {
                if (response.Content != null)
                {
                    DependencyService.Get<IToast>().ShowToastMsg("Invoice Challenged Successfully!");
                    await MopupService.Instance.PopAsync();
                }
            }
        }
        catch (Exception ex)
        {
            // Errors are only logged, and the popup stays open.
            Console.WriteLine(ex);
        }
    }

    private void Button_Clicked(object sender, EventArgs e)
    {
        // The work is queued on the main thread and the handler returns at once. Nothing awaits
        // the lambda, so failures must be caught inside it.
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            try
            {
                string reason = TheReason.Text;
                if (string.IsNullOrEmpty(reason))
                {
                    DependencyService.Get<IToast>().ShowToastMsg("Please enter a valid reason!");
                    return;
                }
                var response = await App.claimService.SalesClaimSubmit(saleID, salesClaimURL.salesClaimUrl, true, reason);
                // Only 202 with non-empty content counts as success here. The popup closes on both
                // success and failure.
                if (response.StatusCode == HttpStatusCode.Accepted && !string.IsNullOrEmpty(response.Content))
                {
                    DependencyService.Get<IToast>().ShowToastMsg("Claim Challenge Success!");
                    await MopupService.Instance.PopAsync();
                }
                else
                {
                    DependencyService.Get<IToast>().ShowToastMsg("Claim Challenge failed!");
                    await MopupService.Instance.PopAsync();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        });
    }

    /// <summary>
    /// Closes the popup without sending anything.
    /// </summary>
    private void Button_Clicked_1(object sender, EventArgs e)
    {
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            try
            {
                await MopupService.Instance.PopAsync();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        });
    }
}
