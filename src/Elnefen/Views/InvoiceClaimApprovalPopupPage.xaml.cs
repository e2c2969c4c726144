using ALNERIO.Achievo.DependencyServices;
using ALNERIO.Achievo.Models;
using static ALNERIO.Achievo.Models.Claim;
using ALNERIO.Achievo.Util;
using ALNERIO.Achievo.ViewModels;
using CommunityToolkit.Maui;
using Microsoft.Extensions.Logging;
using Mopups.Pages;
using Mopups.Services;
using Acr.UserDialogs;
using static ALNERIO.Achievo.Constants.AppConstants;
using System.Net;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Color = Microsoft.Maui.Graphics.Color;
using TapGestureRecognizer = Microsoft.Maui.Controls.TapGestureRecognizer;
using Newtonsoft.Json;

namespace ALNERIO.Achievo.Views;

public partial class InvoiceClaimApprovalPopupPage : PopupPage
{
    public string InvoiceHistoryGUID= string.Empty;
    public string InvoiceID = string.Empty;
    public bool IsSearch;
    InvoiceHistory currentInvoiceHistory = new InvoiceHistory();
    List<InvoiceProduct> ApprovalProductList= new List<InvoiceProduct>();
#if ELNEFEN_ORIGINAL
    public InvoiceClaimApprovalPopupPage(InvoiceHistory invoiceHistory, string invoiceNumber, string lineItemId="")
    {
        // The whole constructor body is queued to the UI thread, so it runs after the constructor
        // returns. Any field a caller sets right after construction is already set when this body
        // runs.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            InitializeComponent();
            getProfileImage();
            if(lineItemId == "")
            {
                invoiceApprovalListView.HeightRequest = 40 * 5;
            }
            else
            {
                invoiceApprovalListView.HeightRequest = 40 * 10;
            }
            currentInvoiceHistory = invoiceHistory;
            currentInvoiceHistory.InvoiceObject.invoiceId = invoiceNumber;
            InvoiceNumber.Text = invoiceNumber;
            // A date string that contains year 0001 is treated as an unset date and shown blank in
            // the header.
            if(currentInvoiceHistory.createdOn.Contains("0001"))
                InvoiceDate.Text = "";
            else
                InvoiceDate.Text = currentInvoiceHistory.createdOn;
            // A rejected claim with an empty additionalData1 is shown read-only. The detail list
            // collapses to zero height and the remarks and both button rows are hidden.
            if(invoiceHistory.invoiceStatus == ALNERIO.Achievo.Util.AppConstants.InvoiceHistoryStatus.REJECTED.ToString() && invoiceHistory.additionalData1=="") // VP Case
            {
                invoiceApprovalListView.HeightRequest = 0;
                RemarksSection.IsVisible = false;
                ButtonView.IsVisible = false;
                SingleButtonView.IsVisible = false;
            }
            try
            {
                TheClaimedUser.Text = currentInvoiceHistory.createdByName;
                TheClaimedDate.Text = currentInvoiceHistory.createdOn;
                // The status is remapped from additionalData1. The mapped value is also written
                // back into currentInvoiceHistory.invoiceStatus, so every later check in this page
                // sees the mapped status, not the one the server sent (kept in serverStatus).
                string serverStatus = invoiceHistory.invoiceStatus;
                if (invoiceHistory.invoiceStatus == ALNERIO.Achievo.Util.AppConstants.InvoiceHistoryStatus.PENDFORAPPROVAL.ToString())
                {
                    if (invoiceHistory.additionalData1 == ALNERIO.Achievo.Util.AppConstants.InvoiceHistoryStatus.PENDINGFORVPAPPROVAL.ToString())
                    {
                        Status.Text = InvoiceHistoryStatus.PENDINGFORVPAPPROVAL.ToString();
                        currentInvoiceHistory.invoiceStatus = InvoiceHistoryStatus.PENDINGFORVPAPPROVAL.ToString();
                    }
                    else if (invoiceHistory.additionalData1 == ALNERIO.Achievo.Util.AppConstants.InvoiceHistoryStatus.PENDINGFORGMAPPROVAL.ToString())
                    {
                        Status.Text = InvoiceHistoryStatus.PENDINGFORGMAPPROVAL.ToString();
                        currentInvoiceHistory.invoiceStatus = InvoiceHistoryStatus.PENDINGFORGMAPPROVAL.ToString();
                    }
                    else if (string.IsNullOrEmpty(invoiceHistory.additionalData1))
                    {
                        Status.Text = InvoiceHistoryStatus.RECHECK.ToString();
                        currentInvoiceHistory.invoiceStatus = InvoiceHistoryStatus.RECHECK.ToString();
                    }
                    else
                    {
                        Status.Text = invoiceHistory.invoiceStatus.ToUpperInvariant();
                        currentInvoiceHistory.invoiceStatus = invoiceHistory.invoiceStatus.ToUpperInvariant();
                    }
                }
                else if (currentInvoiceHistory.invoiceStatus.ToLowerInvariant().Equals(ALNERIO.Achievo.Util.AppConstants.ConSentEinvoice.ISSUED.ToLowerInvariant()))
                {
                    if (invoiceHistory.additionalData1 == ALNERIO.Achievo.Util.AppConstants.InvoiceHistoryStatus.PENDINGFORVPAPPROVAL.ToString())
                    {
                        Status.Text = InvoiceHistoryStatus.PENDINGFORVPAPPROVAL.ToString();
                        currentInvoiceHistory.invoiceStatus = InvoiceHistoryStatus.PENDINGFORVPAPPROVAL.ToString();
                    }
                    else if (invoiceHistory.additionalData1 == ALNERIO.Achievo.Util.AppConstants.InvoiceHistoryStatus.PENDINGFORGMAPPROVAL.ToString())
                    {
                        Status.Text = InvoiceHistoryStatus.PENDINGFORGMAPPROVAL.ToString();
                        currentInvoiceHistory.invoiceStatus = InvoiceHistoryStatus.PENDINGFORGMAPPROVAL.ToString();
                    }
                    else
                    {
                        Status.Text = invoiceHistory.invoiceStatus.ToUpperInvariant();
                        currentInvoiceHistory.invoiceStatus = invoiceHistory.invoiceStatus.ToUpperInvariant();
                    }
                }
                else
                {
                    Status.Text = invoiceHistory.invoiceStatus.ToUpperInvariant();
                    currentInvoiceHistory.invoiceStatus = invoiceHistory.invoiceStatus.ToUpperInvariant();
                }
                

                // The five parts are joined with single spaces. Empty parts leave extra spaces,
                // for example "Desc  " when only the first part has text.
                string sectionText = $"{invoiceHistory.invoiceHistoryDescription} " +
                    $"{invoiceHistory.invoiceDescription} {invoiceHistory.lineItemDescription} " +
                    $"{invoiceHistory.recheckDescription} {invoiceHistory.additionalData1}";
                RemarksSection.Text = sectionText;

                if (string.IsNullOrWhiteSpace(invoiceHistory.invoiceDescription))
                {
                    RemarksContainer.IsVisible = false;
                }

                // Finance users never see the remarks container, even when invoiceDescription has
                // text.
                if (Preferences.Default.Get(ConApp.NRICType, "").Equals(UserType.Finance.ToString()))
                {
                    RemarksContainer.IsVisible = false;
                }

                // Nothing in this block runs for a claim already approved, either by
                // additionalData1 or by the shown status. The button rows then keep the visibility
                // set in markup or above.
                if (currentInvoiceHistory.additionalData1 != InvoiceStatus.Approved.ToString() && Status.Text != InvoiceStatus.Approved.ToString().ToUpper())
                {
                    if (lineItemId == "")
                    {

                        // Status.Text holds the mapped, upper-case status, so it is compared
                        // against upper-case enum names.
                        if (Status.Text.Equals(InvoiceHistoryStatus.PENDINGFORVPAPPROVAL.ToString().ToUpper()))
                        {
                            if (Preferences.Default.Get(ConApp.NRICType, "").Equals(UserType.VP.ToString()))
                            {
                                SingleButtonView.IsVisible = true;
                                ButtonView.IsVisible = false;
                            }
                            else
                            {
                                SingleButtonView.IsVisible = false;
                            }
                        }
                        else if (Status.Text.Equals(InvoiceHistoryStatus.PENDINGFORGMAPPROVAL.ToString().ToUpper()))
                        {
                            // Both VP and GM users may act on a claim waiting for GM approval.
                            // Every other user sees no buttons.
                            if (Preferences.Default.Get(ConApp.NRICType, "").Equals(UserType.VP.ToString()))
                            {
                                SingleButtonView.IsVisible = true;
                                ButtonView.IsVisible = false;
                            }
                            else if (Preferences.Default.Get(ConApp.NRICType, "").Equals(UserType.GM.ToString()))
                            {
                                SingleButtonView.IsVisible = true;
                                ButtonView.IsVisible = false;
                            }
                            else
                            {
                                SingleButtonView.IsVisible = false;
                                ButtonView.IsVisible = false;
                            }
                        }
                        else
                        {
                            // For Finance, this holds whenever the shown status is the upper-cased
                            // original status. It fails when the status was remapped, for example
                            // to RECHECK. VP users here may act only on a plain PENDFORAPPROVAL
                            // status.
                            if ((Preferences.Default.Get(ConApp.NRICType, "").Equals(UserType.Finance.ToString()) && Status.Text.Equals(serverStatus.ToUpperInvariant())) ||
                            (Preferences.Default.Get(ConApp.NRICType, "").Equals(UserType.VP.ToString()) && Status.Text.Equals(InvoiceHistoryStatus.PENDFORAPPROVAL.ToString().ToUpper())))
                            {
                                SingleButtonView.IsVisible = true;
                                // The single-row buttons get their captions from the InvoiceStatus
                                // enum names.
                                ApproveBtnSingle.Text = ALNERIO.Achievo.Util.AppConstants.InvoiceStatus.Approved.ToString();
                                RejectBtnSingle.Text = ALNERIO.Achievo.Util.AppConstants.InvoiceStatus.Rejected.ToString();
                                ButtonView.IsVisible = false;
                            }
                            else
                            {
                                SingleButtonView.IsVisible = false;
                            }
                        }

                        // The attachment row only carries a flag that says whether any file
                        // exists. The files themselves are fetched when the row is tapped.
                        bool isFile = invoiceHistory.files.Count() > 0;
                        // Each row is an anonymous object with itemName plus one property of its
                        // own. The item template binds by property name, so renaming a property
                        // changes which field a row shows.
                        invoiceApprovalListView.ItemsSource = new List<object>() {
                    new { itemName = "Date of Claim", InvoiceDate = invoiceHistory.createdOn},
                    new { itemName = "Invoice Ref No", InvoiceNo = invoiceNumber },
                    new { itemName = "Collector Name", CollectorName = invoiceHistory.Name },
                    new { itemName = "Attachment",isFile = isFile},
                    new { itemName = "Barcode", Barcode = invoiceHistory.barcode }
                    };


                        var parentFrame = approvalFrame.Parent as Grid;
                        if (parentFrame != null)
                        {
                            approvalFrame.VerticalOptions = LayoutOptions.End;
                        }

                    }
                    else
                    {
                        //one line item 
                        QueryInvoices productItem = invoiceHistory.InvoiceObject.products.Where(x => x.lineItemID == lineItemId).FirstOrDefault<QueryInvoices>();
                        // productItem is null when no product has this lineItemId. The first
                        // property read then throws, the outer catch swallows it, and the page
                        // stays partly filled.
                        invoiceApprovalListView.ItemsSource = new List<object>() {
                        new { itemName = "Item Code", itemCode = productItem.inventItemID},
                        new { itemName = "Item Description", itemDescription = productItem.description },
                        new { itemName = "SubTotal", SubTotal = productItem.Amount.ToString("0.00") },
                        new { itemName = "GST(9%)" , SST= productItem.TaxAmount.ToString("0.00")},
                        new { itemName = "Total",Total = productItem.AmountInCUR_W_TaxAmount.ToString("0.00") },
                        };
                        if (Preferences.Default.Get(ConApp.NRICType, "").Equals(UserType.Finance.ToString()))
                        {
                            // A HeightRequest of -1 lets the list size to its content, so Finance
                            // users see every line-item row in a frame that fills the page.
                            invoiceApprovalListView.HeightRequest = -1;
                            var parentFrame = approvalFrame.Parent as Grid;
                            if (parentFrame != null)
                            {
                                approvalFrame.VerticalOptions = LayoutOptions.Fill;
                            }
                        }
                        else
                        {
                            // Other users keep the frame pinned to the bottom of the popup.
                            approvalFrame.VerticalOptions = LayoutOptions.End;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
               
            }
        });
    }
#endif
    private void RejectReason_Completed(object sender, EventArgs e)
    {
        try
        {
            // Once the reject reason is entered, the frame is pushed back to the bottom, using the
            // space freed when the keyboard closes.
            approvalFrame.VerticalOptions = LayoutOptions.EndAndExpand;
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }
#if ELNEFEN_ORIGINAL
    private async void getProfileImage()
    {
        // The stored photo is expected to be a data URI. Only the text after the first comma is
        // Base64-decoded, so the stored value must contain a comma.
        if (Application.Current != null && Preferences.Default.Get(ConApp.ThePhotos, null) != null)
        {
            Image profileImage = new Image
            {
                Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(Preferences.Default.Get(ConApp.ThePhotos, null).Split(',')[1]))),
                WidthRequest = 30,
                HeightRequest = 30,
                Aspect = Aspect.AspectFill
            };
            await profileImage.RotateTo(360, 1000);

            // The stream factory reads the preference again each time the image source is loaded.
            profileBtn.Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(Preferences.Default.Get(ConApp.ThePhotos, null).Split(',')[1])));
        }
    }
#endif
    private async void TapGestureRecognizer_Tapped(object? sender, EventArgs e)
    {
        await MopupService.Instance.PopAsync();
    }
    private async void BackBtn_Tapped(object? sender, EventArgs e)
    {
        await MopupService.Instance.PopAsync();
    }
    private async void TapGestureRecognizer_Tapped_1(object? sender, EventArgs e)
    {
        // InvoiceID is a public field that the caller sets. It stays empty unless the caller
        // assigns it.
        var invoiceId = InvoiceID;
        ServiceResponse apiResult = await App.claimService.GetFileInfo(invoiceId);
        bool isAllDownloadDone = false;
        if (apiResult.StatusCode == System.Net.HttpStatusCode.OK)
        {
            var fileCollection = JsonConvert.DeserializeObject<List<FileBox>>(apiResult.Content);
            int fileCount = 0;
            while (fileCount < fileCollection.Count)
            {
                // Splitting on "." assumes the file name has an extension. A name without a dot has
                // no fileName[1] and is left as it is.
                var fileName = fileCollection[fileCount].fileName.Split(".");
                if (fileName.Length > 1) fileName[1] = "." + fileName[1];
                FileResponse apiResult1 = await App.claimService.DownloadFile(fileCollection[fileCount].fileLocation, fileCollection[fileCount].fileName, fileCollection[fileCount].filePath, fileCollection[fileCount].fileType, invoiceId);
                if (apiResult1.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    try
                    {
                        var status = PermissionStatus.Unknown;
                        // Media permission is checked before every file is saved, and requested
                        // again only while it is not granted.
                        status = await Permissions.CheckStatusAsync<Permissions.Media>();
                        if (status != PermissionStatus.Granted)
                        {
                            status = await Permissions.RequestAsync<Permissions.Media>();
                        }
                        if (status == PermissionStatus.Granted)
                        {
                            DependencyService.Get<ISave>().Save(apiResult1.fileArray, fileCollection[fileCount].fileName);
                            // This flag holds the result of the most recently processed file only,
                            // so the final message reflects the last file.
                            isAllDownloadDone = true;
                        }
                        else
                        {
                            Console.WriteLine("StorageWrite permission not granted.");
                            isAllDownloadDone = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A save exception leaves the flag unchanged from the previous file.
                        Console.WriteLine($"Exception during file saving: {ex}");
                    }
                }
                else
                {
                    isAllDownloadDone = false;
                }
                fileCount++;
            }
            // The success alert and the failure toast are the only feedback. Files already saved
            // stay saved either way.
            if (isAllDownloadDone == true)
                UserDialogs.Instance.Alert("File(s) downloaded!", "Success", "Ok");
            else
                DependencyService.Get<IToast>().ShowToastMsg($"Something went wrong with download..Please try later");
        }
        else
            DependencyService.Get<IToast>().ShowToastMsg($"Something went wrong with download..Please try later");
    }
    private async void Button_Clicked(object? sender, EventArgs e)
    {
        ServiceResponse apiResult = await App.claimService.SubmitClaimApproveReject(currentInvoiceHistory.invoiceId, ApprovalProductList.FirstOrDefault()?.lineItemID, InvoiceStatus.Approved.ToString(), "");
        // Approval counts as successful on either 200 or 202, as long as the response has content.
        if ((apiResult.StatusCode == System.Net.HttpStatusCode.OK || apiResult.StatusCode == System.Net.HttpStatusCode.Accepted) && apiResult.Content != null)
        {
            DependencyService.Get<IToast>().ShowToastMsg($"Invoice Approved successfully!");
            // The popup closes on both success and failure, so the user returns to the list after
            // every attempt.
            await MopupService.Instance.PopAsync();
        }
        else
        {
            DependencyService.Get<IToast>().ShowToastMsg($"Invoice Approved failed!");
            await MopupService.Instance.PopAsync();
        }
    }

    private async void Button_Clicked_1(object? sender, EventArgs e)
    {
        // An empty reason stops the request. The placeholder and text turn red and a toast asks
        // for the reason.
        if (rejectReason == null || string.IsNullOrEmpty(rejectReason.Text))
        {
            rejectReason.BackgroundColor = Microsoft.Maui.Graphics.Colors.Red;
            // The red background is cleared straight after it is set, so only the text and
            // placeholder colours remain red.
            rejectReason.ClearValue(BackgroundColorProperty);
            rejectReason.PlaceholderColor = Microsoft.Maui.Graphics.Colors.Red;
            rejectReason.SetValue(Entry.TextColorProperty, Colors.Red);
            DependencyService.Get<IToast>().ShowToastMsg($"Please fill in Reject Reason.");
            return;
        }
        // The entered reason is sent as the remark; the claim's invoiceId and the line shown (the
        // one checked in the list) identify what is rejected.
        ServiceResponse apiResult = await App.claimService.SubmitClaimApproveReject(currentInvoiceHistory.invoiceId, ApprovalProductList.FirstOrDefault()?.lineItemID, InvoiceStatus.Rejected.ToString(), rejectReason.Text);
        // A reject counts as successful only on 200 with content.
        if (apiResult.StatusCode == System.Net.HttpStatusCode.OK && apiResult.Content != null)
        {
            DependencyService.Get<IToast>().ShowToastMsg($"Invoice Rejected successfully!");
            await MopupService.Instance.PopAsync();
        }
        else
        {
            DependencyService.Get<IToast>().ShowToastMsg($"Invoice Reject failed!");
            await MopupService.Instance.PopAsync();
        }
    }

    
}
