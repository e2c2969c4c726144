/*
 * Shows the details of a disputed claim on a sale and lets the user pick who wins and submit a
 * reason. The constructor stores the sale id and queues a fetch on the main thread. That fetch
 * fills the text fields and builds AuthorList, whose order matches the picker's items. The OK
 * handler uses the picker index to read AuthorList, sends the resolution and closes the popup. The
 * cancel handler only closes it.
 */
using System.Net;
using ALNERIO.Achievo.Models;
using Mopups.Pages;
using Mopups.Services;
using ALNERIO.Achievo.DependencyServices;
using ALNERIO.Achievo.Constants;
using static ALNERIO.Achievo.Models.resolveClaim;
using Newtonsoft.Json;
using System.Linq;
using Microsoft.Maui.Controls;
using System.Collections.Generic;

namespace ALNERIO.Achievo.Views;

public partial class ResolvePopupPage : PopupPage
{
    /// <summary>
    /// Filled in this order: placeholder, challenger, original claimant. Picker index N is
    /// AuthorList[N], so index 0 is always the placeholder.
    /// </summary>
    public List<TheAuthorList> AuthorList = new List<TheAuthorList>();
    /// <summary>
    /// The sale being resolved, passed to both the fetch and the submission call.
    /// </summary>
    string saleID = "";

    public ResolvePopupPage(string saleId)
    {

        saleID = saleId;
        InitializeComponent();
        lblOriginallyClaimedBy.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextOriginalClaimedBy;
        lblChallengedBy.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextChallengedBy;
        lblReasonForChallenge.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextReasonForChallenge;
        lblSelectWinner.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextSelectWinner;

        // The fetch is queued rather than awaited, so the constructor returns before the fields
        // are filled.
        GetResolveClaimDetails();
    }

    public void GetResolveClaimDetails()
    {
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            try
            {
                ServiceResponse response = await App.claimService.SalesResolveButton(saleID, Global.salesClaimURL.salesClaimUrl);
                // If the status isn't 200 or the body is empty, nothing is filled and the picker
                // stays empty. Its SelectedIndex is then -1, so the OK check blocks submission.
                if (response.StatusCode == HttpStatusCode.OK && !string.IsNullOrEmpty(response.Content))
                {
                    ResolveItem json = JsonConvert.DeserializeObject<ResolveItem>(response.Content);
                    
                    OriginalClaimedBy.Text = json.claimedByUsername;
                    ChallengedBy.Text = json.challengedByUsername;
                    ReasonForChallenge.Text = json.challengeReason;

                    // The placeholder goes first so that a real choice is always at index 1 or
                    // higher, which is what the OK handler tests for.
                    TheAuthorList author = new TheAuthorList();
                    author.name = "Select";
                    author.value = "";
                    AuthorList.Add(author);

                    author = new TheAuthorList();
                    author.name = json.challengedByUsername;
                    author.value = json.challengedByUserId;
                    AuthorList.Add(author);

                    author = new TheAuthorList();
                    author.name = json.claimedByUsername;
                    author.value = json.claimedByUserId;
                    AuthorList.Add(author);

                    // Projecting names in list order keeps each picker index equal to its
                    // AuthorList index. For example, index 2 maps to the claimant's user id.
                    WinnerPicker.ItemsSource = AuthorList.Select(p => p.name).ToList();
                    WinnerPicker.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, and the fields stay blank.
                System.Console.WriteLine(ex);
            }
        });
    }

    public class TheAuthorList
    {
        public string name { get; set; } = "";
        public string value { get; set; } = "";
    }



    // cancel button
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
                System.Console.WriteLine(ex);
            }
        });
    }

    //ok button
    private void Button_Clicked(object sender, EventArgs e)
    {
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            try
            {
                // SelectedIndex 0 is the placeholder and -1 means nothing was loaded, so both are
                // rejected.
                if (string.IsNullOrEmpty(TheReason.Text) || WinnerPicker.SelectedIndex < 1)
                {
                    DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.AllFielsMandatory);
                    return;
                }
               
                string AuthorID = AuthorList[WinnerPicker.SelectedIndex].value;
                                    
                ServiceResponse response = await App.claimService.ResolveClaimSubmission(saleID, Global.salesClaimURL.salesClaimUrl, TheReason.Text,AuthorID);
                // Success needs status 200 or 202 and a non-empty body. In every other case the
                // failure toast shows and the popup still closes.
                if (response.StatusCode == HttpStatusCode.Accepted || response.StatusCode == HttpStatusCode.OK)
                {
                    if (!string.IsNullOrEmpty(response.Content))
                    {
                        DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.ClaimResolveSuccess);
                        await MopupService.Instance.PopAsync();
                        return;
                    }
                }
                DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.ClaimResolvesFailed);
                await MopupService.Instance.PopAsync();
            }
            catch (Exception ex)
            {
                // An exception skips the toast and the close, so the popup stays open.
                System.Console.WriteLine(ex);
            }
        });
    }



}
