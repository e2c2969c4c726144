/*
 * Localizes the coupon page's labels and turns camera barcode detections into coupon submissions.
 * LoadWindDataAsync parses the language JSON into the shared ApiUrl state, picks the entry
 * matching the user's culture and copies its strings onto the buttons, tabs and headers. The
 * detection handler takes the first barcode value and moves to the main thread. There it confirms
 * camera permission, filters repeats using the page's last scanned code and time, then checks the
 * view model's code list and connectivity. Each accepted code is recorded on the view model and
 * submitted as a single-item list, and offline scans raise at most one alert at a time.
 */
using UraniumUI.Material.Controls;
using ZXing.Net.Maui.Controls;
using ZXing.Net.Maui;
using ReactiveUI.Maui;
using ALNERIO.Achievo.ViewModels;
using Microsoft.Maui.Controls;
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Devices;
using ReactiveUI;
using System.Collections.Generic;
using Acr.UserDialogs;
using SkiaSharp;
using ALNERIO.Achievo.Service.Services.Networking;
using static ALNERIO.Achievo.Constants.AppConstants;
using Newtonsoft.Json;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.Models;
using Microsoft.Maui.ApplicationModel;
using ALNERIO.Achievo.DependencyServices;
namespace ALNERIO.Achievo.Views;

public partial class ScanCouponPage : ReactiveContentPage<ScanCouponPageViewModel>
{
    /// <summary>
    /// Set while the offline alert is open, so detections that arrive meanwhile do not stack
    /// further alerts; cleared once the alert closes.
    /// </summary>
    private bool offlineAlertShown;

    private async void LoadWindDataAsync()
    {
        try
        {
            // Rebuilds MultiLanguage from the stored JSON on every call, replacing the previous
            // list; a parse exception lands in the catch below and leaves the labels as they were.
            ALNERIO.Achievo.Constants.AppConstants.ApiUrl.MultiLanguage = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Language>>(ALNERIO.Achievo.Constants.AppConstants.ApiUrl.ApiLanguageJson);

            var languageSettings = ALNERIO.Achievo.Constants.AppConstants.ApiUrl.MultiLanguage;

            if (!string.IsNullOrEmpty(Global.userdata.culture))
            {
                // Matching lowers both sides, so a culture of "EN-us" matches a CultureName of
                // "en-US"; with no match the selection becomes null and no label is changed.
                ALNERIO.Achievo.Constants.AppConstants.ApiUrl.SelectedCultureTrans = languageSettings.ToList().Where(x => x.CultureName.ToLower() == Global.userdata.culture.ToLower()).FirstOrDefault();



                if (ALNERIO.Achievo.Constants.AppConstants.ApiUrl.SelectedCultureTrans != null)
                {
                    BtnSubmit.Text = ALNERIO.Achievo.Constants.AppConstants.ApiUrl.SelectedCultureTrans.SubmitTrans;
                    DoneBtn.Text = ALNERIO.Achievo.Constants.AppConstants.ApiUrl.SelectedCultureTrans.DoneBtnTrans;
                    EntryCouponButton.Text = ALNERIO.Achievo.Constants.AppConstants.ApiUrl.SelectedCultureTrans.AddbtnTrans;
                    AddedCodesForScan.Text = ALNERIO.Achievo.Constants.AppConstants.ApiUrl.SelectedCultureTrans.AddedCodesTrans;
                    AddedCodesForEnterCode.Text = ALNERIO.Achievo.Constants.AppConstants.ApiUrl.SelectedCultureTrans.AddedCodesTrans;
                    TitleText.Text = ALNERIO.Achievo.Constants.AppConstants.ApiUrl.SelectedCultureTrans.AddCouponHeaderTrans;

                    // Active and inactive tab labels get the same text, so a tab reads the same in
                    // either state.
                    ScanTabTextActive.Text = ALNERIO.Achievo.Constants.AppConstants.ApiUrl.SelectedCultureTrans.HomeScanBtn;
                    ScanTabInactive.Text = ALNERIO.Achievo.Constants.AppConstants.ApiUrl.SelectedCultureTrans.HomeScanBtn;
                    EnterCodeTabTextActive.Text = ALNERIO.Achievo.Constants.AppConstants.ApiUrl.SelectedCultureTrans.EnterCodeTrans;
                    EnterCodeTabTextInactive.Text = ALNERIO.Achievo.Constants.AppConstants.ApiUrl.SelectedCultureTrans.EnterCodeTrans;

                }
            }
            else
            {
                // Reached only when the user's culture is null or empty.
                Console.WriteLine("failed language");
            }


        }
        catch (Exception ex)
        {

            Console.WriteLine(ex);
        }

    }

    public void TrianglecameraBarcodeReaderView_BarcodesDetected(object sender, ZXing.Net.Maui.BarcodeDetectionEventArgs args)
    {
        // Only the first detected barcode counts; result is null when the event carries no
        // results, and the IsNullOrEmpty check below keeps a null from being submitted.
        var result = args.Results?.FirstOrDefault()?.Value;

        MainThread.BeginInvokeOnMainThread(async () =>
        {
            try
            {
                await Task.Delay(100);

                // Checked on every detection; if a request is still denied, the localized toast is
                // shown and this scan is dropped.
                var cameraPermissionStatus = await Permissions.CheckStatusAsync<Permissions.Camera>();

                if (cameraPermissionStatus != PermissionStatus.Granted)
                {
                    // Permission is not granted, request it
                    cameraPermissionStatus = await Permissions.RequestAsync<Permissions.Camera>();

                    if (cameraPermissionStatus != PermissionStatus.Granted)
                    {
                        // User denied permission
                        DependencyService.Get<IToast>().ShowToastMsg(ALNERIO.Achievo.Constants.AppConstants.ApiUrl.SelectedCultureTrans.UnableTakePic);
                        return; // Exit the method if permission is not granted
                    }
                }
                DateTime now = DateTime.UtcNow;
                TimeSpan timeSinceLastScan = now.Subtract(lastScannedQR);

                // Prevent duplicate scanning of the same QR code within a specified time interval (2 seconds)
                if (scannedQRCode == result && timeSinceLastScan.TotalSeconds < 2)
                {
                    // Ignore duplicate scan within the time window
                    return;
                }

                bool canScan;
                if (string.IsNullOrEmpty(scannedQRCode))
                {
                    // No QR code has been scanned yet, proceed with scanning
                    canScan = true;
                }
                else if (scannedQRCode != result)
                {
                    // The newly scanned QR code is different from the previously scanned one, proceed with scanning
                    canScan = true;
                }
                else
                {
                    // Same code as last time, read at least 2 seconds later. Example: accepted at
                    // 0s, a read at 1s is dropped above without touching the timestamp, a read at
                    // 10s lands here and moves the timestamp to 10s. A code held in view therefore
                    // keeps pushing the window forward and is taken again only after more than 30
                    // seconds pass since the last refresh.
                    if (timeSinceLastScan.TotalSeconds > 30)
                    {
                        // Enough time has passed since the same QR code was scanned, allow scanning again
                        canScan = true;
                    }
                    else
                    {
                        // Same QR code within the time window, refresh the last scan time and ignore it
                        lastScannedQR = DateTime.UtcNow;
                        return;
                    }
                }


                var myList = new List<string>();
                myList.Add(result);
                // Even when the timing allows a scan, a code already in AllCouponCode is not
                // submitted again.
                bool alreadyScanned = ViewModel.AllCouponCode.Any(c => c == result);

                if (!string.IsNullOrEmpty(result) && canScan && !alreadyScanned)
                {
                    // Only online scans update scannedQRCode and lastScannedQR, so an offline read
                    // does not start the repeat window.
                    if (NetworkConnector.CheckInternetConnectivity())
                    {
                        scannedQRCode = result;
                        lastScannedQR = DateTime.UtcNow;
                        // Adding the code before submitting makes any further detection of the
                        // same value fail the alreadyScanned check.
                        ViewModel.AllCouponCode.Add(result);

                        // Trigger the command when a barcode is detected
                        ViewModel.ExecuteCouponSubmission(myList);
                    }
                    else if (!offlineAlertShown)
                    {
                        offlineAlertShown = true;
                        try
                        {
                            // Awaited so the flag stays set until the user dismisses the alert;
                            // the finally clears it even if the dialog throws.
                            await UserDialogs.Instance.AlertAsync("No Internet!! you cannot do Scan", "Alert", "OK");
                        }
                        finally
                        {
                            offlineAlertShown = false;
                        }
                    }

                }


            }
            catch (Exception ex)
            {
                // Any failure is discarded, so the scan is silently dropped.
                _ = ex.Message;
            }
        });
    }
}
