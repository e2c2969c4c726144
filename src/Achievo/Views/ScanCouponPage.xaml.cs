using ZXing.Net.Maui;

namespace ALNERIO.Achievo.Views;

using System.Globalization;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using BarcodeScanner.Mobile;
using Microsoft.Maui;
using Microsoft.Maui.Dispatching;
using Newtonsoft.Json;
using ReactiveUI.Maui;
using ViewModels;
using static Models.Claim;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Platform;
using Mopups.Services;
using global::Microcharts;
using Plugin.Multilingual;
using ZXing.Net.Maui.Controls;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ScanCouponPage : ReactiveContentPage<ScanCouponPageViewModel>
{
    private string scannedQRCode = string.Empty;

    private DateTime lastScannedQR = DateTime.UtcNow;

    public ScanCouponPage(
        Dealers selectedDealer,
        string selectedProducts,
        Products product,
        Products thickness = null)
    {
        this.InitializeComponent();
#if ELNEFEN_ORIGINAL
        this.getLanguage();
#endif
        this.LoadWindDataAsync();
        Methods.AskForRequiredPermission();
        this.ViewModel = new ScanCouponPageViewModel(selectedDealer, selectedProducts, product, thickness);
        // Sets the starting state before the bindings come alive. Once activated, the button's
        // state comes from the bound command.
        this.EntryCouponButton.IsEnabled = !string.IsNullOrEmpty(this.couponCode.Text);
        this.WhenActivated(
            (CompositeDisposable disposable) =>
                {
                    this.Bind(this.ViewModel, x => x.IsLoaderVisible, x => x.loaderView.IsVisible)
                        .DisposeWith(disposable);
                    this.OneWayBind(this.ViewModel, x => x.ShowEarnedPointsCommand, x => x.DoneBtn.Command)
                        .DisposeWith(disposable);
                    this.OneWayBind(this.ViewModel, x => x.AddCouponCodeCommand, x => x.EntryCouponButton.Command)
                        .DisposeWith(disposable);
                    this.Bind(this.ViewModel, x => x.ExpandScanVisible, x => x.expandScanimg.IsVisible)
                        .DisposeWith(disposable);
                    this.Bind(this.ViewModel, x => x.CollapseScanVisible, x => x.CollapseScanimg.IsVisible)
                        .DisposeWith(disposable);
                    this.Bind(this.ViewModel, x => x.ExpandCouponVisible, x => x.expandEntryCoupon.IsVisible)
                        .DisposeWith(disposable);
                    // The coupon entry button shares the same visibility flag as the expanded
                    // entry image, so the two appear and disappear together.
                    this.Bind(
                        this.ViewModel,
                        x => x.ExpandCouponVisible,
                        x => x.EntryCouponButton.IsVisible).DisposeWith(disposable);
                    this.Bind(
                        this.ViewModel,
                        x => x.CollapseCouponVisible,
                        x => x.CollapsedEntryCoupon.IsVisible).DisposeWith(disposable);
                    this.Bind(this.ViewModel, x => x.CouponCode, x => x.couponCode.Text).DisposeWith(disposable);
                    this.OneWayBind(this.ViewModel, x => x.ExpandCouponVisible, x => x.CouponCodeListView.IsVisible)
                        .DisposeWith(disposable);
                    this.OneWayBind(this.ViewModel, x => x.CouponCodeList, x => x.CouponCodeListView.ItemsSource)
                        .DisposeWith(disposable);
                    this.OneWayBind(this.ViewModel, x => x.CouponCodeListHeight, x => x.CouponCodeListView.HeightRequest)
                        .DisposeWith(disposable);
                    this.OneWayBind(this.ViewModel, x => x.IsSubmitBtnVisible, x => x.BtnSubmit.IsVisible)
                        .DisposeWith(disposable);
                    this.OneWayBind(this.ViewModel, x => x.EnableSubmitButton, x => x.BtnSubmit.IsEnabled)
                        .DisposeWith(disposable);
                    // Both result lists show the same collection, so scanned and typed codes
                    // appear in each view.
                    this.OneWayBind(this.ViewModel, x => x.CouponClaimResult, x => x.couponCodeResultList.ItemsSource)
                        .DisposeWith(disposable);
                    this.OneWayBind(this.ViewModel, x => x.CouponClaimResult, x => x.scanCodeResultList.ItemsSource)
                        .DisposeWith(disposable);
                    this.OneWayBind(this.ViewModel, x => x.DoneBtnEnable, x => x.DoneBtn.IsEnabled)
                        .DisposeWith(disposable);
                    // ShowScanTab and ShowEnterCodeTab each drive several elements: the grid, the
                    // underline BoxView and the active or inactive label. Changing one flag
                    // switches the whole tab's look.
                    this.Bind(this.ViewModel, x => x.ShowScanTab, x => x.ScanClaimGrid.IsVisible)
                        .DisposeWith(disposable);
                    this.Bind(this.ViewModel, x => x.ShowEnterCodeTab, x => x.EnterCodeTitle.IsVisible)
                        .DisposeWith(disposable);

                    this.Bind(this.ViewModel, x => x.ShowEnterCodeTab, x => x.EnterCodeTabBoxView.IsVisible)
                        .DisposeWith(disposable);
                    this.Bind(this.ViewModel, x => x.ShowScanTab, x => x.ScanTabBoxView.IsVisible)
                        .DisposeWith(disposable);

                    this.Bind(this.ViewModel, x => x.ShowScanTab, x => x.ScanTabTextActive.IsVisible)
                        .DisposeWith(disposable);
                    this.Bind(this.ViewModel, x => x.ShowEnterCodeTab, x => x.ScanTabInactive.IsVisible)
                        .DisposeWith(disposable);
                    this.Bind(this.ViewModel, x => x.ShowEnterCodeTab, x => x.EnterCodeTabTextActive.IsVisible)
                        .DisposeWith(disposable);
                    this.Bind(this.ViewModel, x => x.ShowScanTab, x => x.EnterCodeTabTextInactive.IsVisible)
                        .DisposeWith(disposable);
                });
    }
#if ELNEFEN_ORIGINAL
    /// <summary>
    /// Async void, so the constructor goes on before the stored language is read. The culture may
    /// change after InitializeComponent has already run, and a failure here is not seen by the
    /// caller.
    /// </summary>
    private async void getLanguage(){
        // With no stored choice, English is used.
        string language = await SecureStorage.GetAsync(STORAGEKEYS.SELECTEDLANGUAGE) ?? "en";
        if (language == MULTILINGUALCONSTANTS.EN)
        {
            CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo(MULTILINGUALCONSTANTS.EN);
        }
        else if (language == MULTILINGUALCONSTANTS.ZH)
        {
            CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo(MULTILINGUALCONSTANTS.ZH);
        }
        else if (language == MULTILINGUALCONSTANTS.ESMX)
        {
            CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo(MULTILINGUALCONSTANTS.ESMX);
        }
        else
        {
            // An unrecognised stored value falls back to English rather than keeping whatever
            // culture was set before.
            CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo(MULTILINGUALCONSTANTS.EN);
        }
    }
    private void CouponScanView_OnScanResult_1(object sender, BarcodeDetectionEventArgs e)
    {
        try
        {
            // Only the first detected barcode is used. If the event brings no results, the
            // exception is caught below and the frame is ignored.
            string result = e.Results[0].Value;

            MainThread.BeginInvokeOnMainThread(
                () =>
                    {
                        // Runs on the main thread, so the duplicate check and the add below can't
                        // interleave with another scan result. A code is validated only the first
                        // time it is seen, and a camera that keeps reporting the same barcode adds
                        // no rows.
                        this.scannedQRCode = result;
                        if (!this.ViewModel.ClaimNumber.Any(x => x.CouponBarcode == this.scannedQRCode))
                        {
                            CouponCodes newObject = new CouponCodes();
                            newObject.CouponBarcode = this.scannedQRCode;
                            this.ViewModel.ClaimNumber.Add(newObject);
                            // The command is cold until subscribed, so the Subscribe call is what
                            // starts validation.
                            this.ViewModel.CouponcodeValidationCommand.Execute(this.scannedQRCode).Subscribe();
                        }
                    });

        }
        catch (Exception error)
        {
            Console.WriteLine(error);
        }
    }
#endif
    private void ExpandEntryCoupon_Tapped(object sender, EventArgs e){
        this.ViewModel.CollapseCouponVisible = true;
        this.ViewModel.ExpandCouponVisible = false;
    }
    private void CollapsedEntryCoupon_Tapped(object sender, EventArgs e){
        this.ViewModel.CollapseCouponVisible = false;
        this.ViewModel.ExpandCouponVisible = true;
    }

    /// <summary>
    /// Hiding the scanner also stops detection, so no barcodes are read while the scan panel is
    /// collapsed.
    /// </summary>
    private void ExpandScan_Tapped(object sender, EventArgs e) {
        this.scanStack.IsVisible = false;
        this.CouponScanView.IsVisible = false;
        this.CouponScanView.IsDetecting = false;
        this.ViewModel.ExpandScanVisible = false;
        this.ViewModel.CollapseScanVisible = true;
    }
    /// <summary>
    /// Showing it again turns detection back on. OnAppearing depends on CouponScanView.IsVisible to
    /// decide whether to resume.
    /// </summary>
    private void CollapseScan_Tapped(object sender, EventArgs e) {
        this.scanStack.IsVisible = true;
        this.CouponScanView.IsVisible = true;
        this.CouponScanView.IsDetecting = true;
        this.ViewModel.ExpandScanVisible = true;
        this.ViewModel.CollapseScanVisible = false;
    }
    protected override void OnAppearing(){
        base.OnAppearing();
        App.AppWentToSleep += (this.OnAppSleep);
        App.AppResumed += (this.OnAppResume);
        // Detection restarts only if the scanner was left visible. A panel the user collapsed
        // stays off when they return to the page.
        if (this.CouponScanView.IsVisible) {
           this.CouponScanView.IsDetecting = true;
        }
    }
    protected override void OnDisappearing() {
        // Stops the camera from reading while another page is in front.
        this.CouponScanView.IsDetecting = false;
        base.OnDisappearing();
        // Removes this page's sleep and resume handlers from the static App events, so the App
        // does not keep holding this page after it leaves.
        App.AppWentToSleep -= (this.OnAppSleep);
        App.AppResumed -= (this.OnAppResume);
    }
}
