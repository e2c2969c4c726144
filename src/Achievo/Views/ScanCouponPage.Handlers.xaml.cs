/*
 * Code-behind handlers for a coupon scanning page: they pause and restart the camera scan view
 * around app sleep and resume, switch between the scan and manual-entry tabs, and forward taps on
 * list items and buttons to the view model. Each tab switch sets the view's visibility and
 * detection together with the view model's tab flags so that they agree.
 */
using ReactiveUI.Maui;
using ALNERIO.Achievo.ViewModels;

namespace ALNERIO.Achievo.Views {
public partial class ScanCouponPage : ReactiveContentPage<ScanCouponPageViewModel> {
    private void OnAppSleep(object sender, EventArgs e)
    {
        CouponScanView.IsDetecting = false;
    }

    private void OnAppResume(object sender, EventArgs e)
    {
        // The camera view is hidden, then shown again after a short delay.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            // Pause briefly to reset the scanner cleanly
            CouponScanView.IsDetecting = false;
            CouponScanView.IsVisible = false;

            Task.Delay(300).ContinueWith(_ =>
            {
                // Task.Delay's continuation runs off the UI thread, so the view changes are sent
                // back to the main thread.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    CouponScanView.IsVisible = true;
                    CouponScanView.IsDetecting = true;
                });
            });
        });
    }

    #region EventHandlers

    /// <summary>
    /// Whitespace-only text still counts as non-empty and enables the button.
    /// </summary>
    private void couponCode_TextChanged(object sender, TextChangedEventArgs e)
    {
        (EntryCouponButton as Button).IsEnabled = !string.IsNullOrEmpty(couponCode.Text);
    }

    private void RemoveCoupon_Tapped(object sender, EventArgs e)
    {
        // The tapped image's BindingContext is the coupon item of its row.
        var couponCode = (sender as Image).BindingContext as Models.Claim.CouponCode;
        this.ViewModel.RemoveCouponCode(couponCode);
    }

    private void RemoveCouponResult_Tapped(object sender, EventArgs e)
    {
        var claimResult = (sender as Image).BindingContext as Models.Claim.ClaimResult;
        this.ViewModel.RemoveClaimedCoupon(claimResult);
    }

    private void EntryCouponSubmission_Clicked(object sender, EventArgs e)
    {
        this.ViewModel.ExecuteCouponSubmissionCommand();
    }

    private async void Back_Clicked(object sender, EventArgs e)
    {
        try
        {
            // Exceptions are written to the console so they do not escape this async void handler.
            await Application.Current.MainPage.Navigation.PopAsync();
        }
        catch (Exception exception)
        {
            Console.WriteLine(exception);
        }
    }

    private void EnterCodeTabClicked_Tapped(object sender, TappedEventArgs e)
    {
        // Hide the scan tab
        scanStack.IsVisible          = false;
        // Detection stops as well as hiding, so the camera does not scan behind the manual-entry
        // tab.
        CouponScanView.IsVisible     = false;
        CouponScanView.IsDetecting   = false;
        ViewModel.ShowScanTab        = false;
        ViewModel.ShowEnterCodeTab   = true;
    }

    private void ScanTabClicked_Tapped(object sender, TappedEventArgs e)
    {
        // Show the scan tab
        scanStack.IsVisible          = true;
        CouponScanView.IsVisible     = true;
        CouponScanView.IsDetecting   = true;
        ViewModel.ShowEnterCodeTab   = false;
        ViewModel.ShowScanTab        = true;
    }

    #endregion
}
}
