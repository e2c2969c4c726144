/*
 * Popup that edits the shared sales claim filter in AppConstants.Settings. Date pickers write
 * formatted selling-date strings into it, and applying closes every popup. The close icon and the
 * reset button first replace the filter with a fresh InvoiceClaimFilter.
 */
using ALNERIO.Achievo.Constants;
using static ALNERIO.Achievo.Models.Claim;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Mopups.Pages;
using Mopups.Services;

namespace ALNERIO.Achievo.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class FilterInventory : PopupPage
    {
        public FilterInventory()
        {
            InitializeComponent();

            // Defaults to a one-week window; the to-date cannot precede today until the to-picker
            // gets focus.
            FromDatePickerSales.Date = DateTime.Now.AddDays(-7);
            FromDatePickerSales.MaximumDate = DateTime.Now;
            ToDatePickerSales.MinimumDate = FromDatePickerSales.MaximumDate;
        }

        private async void Tapped_Close_Icon_Tapped(object sender, EventArgs e)
        {
            AppConstants.Settings.SalesClaimFilter = new InvoiceClaimFilter();
            await MopupService.Instance.PopAllAsync();
        }

        private void From_DateSelectedSales(object sender, DateChangedEventArgs e)
        {
            // 'Z' is literal text and the local date is not converted, so 5 March gives
            // "…-03-05T00:00:00Z".
            AppConstants.Settings.SalesClaimFilter.FromSellingDate = FromDatePickerSales.Date.Value.ToString("yyyy-MM-dd'T'00:00:00'Z'");
        }

        private void To_DateSelectedSales(object sender, DateChangedEventArgs e)
        {
            AppConstants.Settings.SalesClaimFilter.ToSellingDate = ToDatePickerSales.Date.Value.ToString("yyyy-MM-dd'T'12:00:00'Z'");
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            // Written again on apply, so the default to-date is stored even if never picked;
            // adding 23 hours to a midnight date keeps the same day.
            AppConstants.Settings.SalesClaimFilter.ToSellingDate = ToDatePickerSales.Date.Value.AddHours(23).ToString("yyyy-MM-dd'T'12:00:00'Z'");

            await MopupService.Instance.PopAllAsync();
        }


        private async void ToDatePickerSales_Focused(object sender, FocusEventArgs e)
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                try
                {

                    // Get the selected date from the FromDatePicker
                    if (FromDatePickerSales.Date <= DateTime.Now)
                    {
                        // Only applied when the from date is not in the future.
                        ToDatePickerSales.MinimumDate = FromDatePickerSales.Date;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }

            });
        }

    private async void Button_Clicked_1(object sender, EventArgs e)
    {
        // Discards all selections before closing.
        AppConstants.Settings.SalesClaimFilter = new InvoiceClaimFilter();
        await MopupService.Instance.PopAllAsync();
    }
}
