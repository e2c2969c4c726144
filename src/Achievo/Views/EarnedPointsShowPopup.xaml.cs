/*
 * Shows a popup with the points earned from a coupon, choosing a failure or success image and
 * message from the status, then applies translated labels. The constructor sets the message before
 * getLanguage runs, so the congratulation text comes from whichever culture entry was already
 * selected; getLanguage then re-parses the language JSON into shared AppConstants state. Tapping
 * the history link opens coupon history and closes the popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.Constants;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Mopups.Animations;
using Mopups.Enums;
using Newtonsoft.Json;

namespace ALNERIO.Achievo.Views;

public partial class EarnedPointsShowPopup : Mopups.Pages.PopupPage
{
    public EarnedPointsShowPopup(int TotalEarnedPoints, string Status)
    {
        InitializeComponent();
        earnedPoints.Text = Convert.ToString(TotalEarnedPoints);

        // Because && binds tighter than ||, an empty Status always fails, while a listed failure
        // status fails only with zero points; for example "coupon expired" with 5 points takes the
        // success branch.
        if ((Status.ToLower() == "failed" || Status.ToLower() == "invalid" || Status.ToLower() == "coupon is already redeemed" || Status.ToLower() == "coupon inactive" || Status.ToLower() == "coupon expired") && TotalEarnedPoints == 0 || string.IsNullOrEmpty(Status))
        {
            ImageStatus.Source = "pointsfailed.png";
            StatusMessage.Text = "Failed";
            ImageStatus.Margin = new Thickness(0, 0, 35, 0);
        }
        else
        {
            ImageStatus.Source = "pointsearned.svg";
            // Keeps the XAML default text when no culture entry has been selected.
            StatusMessage.Text = AppConstants.ApiUrl.SelectedCultureTrans?.CongratulationText ?? StatusMessage.Text;
        }
        getLanguage();
    }

    private void getLanguage()
    {
        try
        {
            AppConstants.ApiUrl.MultiLanguage =
                    JsonConvert.DeserializeObject<List<Language>>(AppConstants.ApiUrl.ApiLanguageJson);

            var results = AppConstants.ApiUrl.MultiLanguage;
            if (!string.IsNullOrEmpty(Global.userdata.culture))
            {
                // The match ignores case; FirstOrDefault gives null when no culture matches,
                // leaving the labels unchanged.
                AppConstants.ApiUrl.SelectedCultureTrans =
                   results.ToList().Where(x => x.CultureName.ToLower() == Global.userdata.culture.ToLower()).FirstOrDefault();

                if (AppConstants.ApiUrl.SelectedCultureTrans != null)
                {
                    YouEarnedText.Text = AppConstants.ApiUrl.SelectedCultureTrans.YouEarnedText;
                    PointsText.Text = AppConstants.ApiUrl.SelectedCultureTrans.pointsText;
                }
            }
            else
            {
                Console.WriteLine("failed language");
            }
        }
        catch (Exception ex)
        {
            // Parse or lookup errors are only logged, so the labels keep their defaults.
            Console.WriteLine(ex);
        }
    }

    private async void HistoryPage_Tapped(object sender, EventArgs e)
    {
        try
        {
            // The history page is pushed before the popup closes, and any error is swallowed.
            await Navigation.PushAsync(new CouponHistoryContentPage());
            await Mopups.Services.MopupService.Instance.PopAsync(true);
        }
        catch (Exception)
        {
        }
    }
}
