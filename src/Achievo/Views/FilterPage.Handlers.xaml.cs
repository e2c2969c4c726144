/*
 * Event handlers for one popup filter page that serves three host pages (invoice history, coupon
 * history and sales claim), chosen by comparing PageName with fixed strings. Each group of option
 * buttons acts as a single choice: the chosen button is coloured, the others are set to white, and
 * the choice is held in string fields such as SelectedStatus, SelectedMonthOfClaim and
 * SelectedCouponHistoryStatus, together with DateTime range fields where DateTime.MinValue means
 * unset. Search copies this page state into the shared filter objects under AppConstants.Settings
 * and pops the popup. Clear resets the buttons and fields, and Close replaces all three filter
 * objects before popping every popup.
 */
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.DependencyServices;
using ALNERIO.Achievo.Models;
using static ALNERIO.Achievo.Models.Claim;
using Mopups.Services;
using Mopups.Pages;
using System.Globalization;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Graphics.Text;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.ApplicationModel;

namespace ALNERIO.Achievo.Views;
public partial class FilterPage : PopupPage
{
	/// <summary>
	/// Restyles the month-of-claim button named in the "ClassId,Text" value and, for Month1 to
	/// Month5, sets ClaimFromDate and ClaimToDate to that whole month. The dates are written
	/// whether isSelected is true or false, so unselecting still recomputes the old month's range.
	/// A following select or reset then overwrites it.
	/// </summary>
	private void setSelectedMonthOfClaim(string monthOfSale, Color bgColor, Color textColor, bool isSelected)
	{
		// A null or empty value means no month was chosen, so only the custom-date area is shown
		// or hidden.
		if (!string.IsNullOrEmpty(monthOfSale))
		{
			// Keeps the part before the first comma, e.g. "Month2,October 24" gives "Month2",
			// which picks the switch case.
			string monthId = monthOfSale.Split(',')[0];
			switch (monthId)
			{
				case "Month1":
					ClaimMonth1.BackgroundColor = bgColor;
					ClaimMonth1.TextColor = textColor;
					// The button text must parse as a full month name plus two-digit year in the
					// current culture, or ParseExact throws. The range is built in the year shown
					// on the button, so "December 24" gives 1 Dec to 31 Dec of that year.
					DateTime monthDateTime1 = DateTime.ParseExact(ClaimMonth1.Text, "MMMM yy", CultureInfo.CurrentCulture);
					ClaimFromDate = new DateTime(monthDateTime1.Year, monthDateTime1.Month, 1);
					// DaysInMonth sets the range end to the last day of that month, e.g. February
					// gives 28 or 29 by that year, so the whole month is covered.
					ClaimToDate = new DateTime(monthDateTime1.Year, monthDateTime1.Month, DateTime.DaysInMonth(monthDateTime1.Year, monthDateTime1.Month));
					break;
				// Month2 to Month5 repeat Month1's steps on their own buttons.
				case "Month2":
					ClaimMonth2.BackgroundColor = bgColor;
					ClaimMonth2.TextColor = textColor;
					DateTime monthDateTime2 = DateTime.ParseExact(ClaimMonth2.Text, "MMMM yy", CultureInfo.CurrentCulture);
					ClaimFromDate = new DateTime(monthDateTime2.Year, monthDateTime2.Month, 1);
					ClaimToDate = new DateTime(monthDateTime2.Year, monthDateTime2.Month, DateTime.DaysInMonth(monthDateTime2.Year, monthDateTime2.Month));
					break;
				case "Month3":
					ClaimMonth3.BackgroundColor = bgColor;
					ClaimMonth3.TextColor = textColor;
					DateTime monthDateTime3 = DateTime.ParseExact(ClaimMonth3.Text, "MMMM yy", CultureInfo.CurrentCulture);
					ClaimFromDate = new DateTime(monthDateTime3.Year, monthDateTime3.Month, 1);
					ClaimToDate = new DateTime(monthDateTime3.Year, monthDateTime3.Month, DateTime.DaysInMonth(monthDateTime3.Year, monthDateTime3.Month));
					break;
				case "Month4":
					ClaimMonth4.BackgroundColor = bgColor;
					ClaimMonth4.TextColor = textColor;
					DateTime monthDateTime4 = DateTime.ParseExact(ClaimMonth4.Text, "MMMM yy", CultureInfo.CurrentCulture);
					ClaimFromDate = new DateTime(monthDateTime4.Year, monthDateTime4.Month, 1);
					ClaimToDate = new DateTime(monthDateTime4.Year, monthDateTime4.Month, DateTime.DaysInMonth(monthDateTime4.Year, monthDateTime4.Month));
					break;
				case "Month5":
					ClaimMonth5.BackgroundColor = bgColor;
					ClaimMonth5.TextColor = textColor;
					DateTime monthDateTime5 = DateTime.ParseExact(ClaimMonth5.Text, "MMMM yy", CultureInfo.CurrentCulture);
					ClaimFromDate = new DateTime(monthDateTime5.Year, monthDateTime5.Month, 1);
					ClaimToDate = new DateTime(monthDateTime5.Year, monthDateTime5.Month, DateTime.DaysInMonth(monthDateTime5.Year, monthDateTime5.Month));
					break;
				// The custom-date choice sets no range; it only shows TheClaimDate while it is
				// selected and hides it when it is unselected.
				case "ChooseDate":
					ClaimChooseDate.BackgroundColor = bgColor;
					ClaimChooseDate.TextColor = textColor;
					TheClaimDate.IsVisible = isSelected;
					break;
				// An id that matches no button changes no colours and only toggles the custom-date
				// area.
				default:
					TheClaimDate.IsVisible = isSelected;
					break;
			}
		}
		else
		{
			TheClaimDate.IsVisible = isSelected;
		}
	}

	/// <summary>
	/// The order matters: the old selection is restyled before SelectedMonthOfClaim is overwritten,
	/// or the previously chosen button would stay coloured. The sender must be a Button, because
	/// ClassId and Text are read from it.
	/// </summary>
	private void MonthOfClaimClicked(object sender, EventArgs e)
	{
		setSelectedMonthOfClaim(SelectedMonthOfClaim, Colors.White, GrayColor, false);
		var imageButton = sender as Button;
		// Stores "ClassId,Text". The next call splits off the ClassId, and the text is what the
		// month range is parsed from.
		SelectedMonthOfClaim = imageButton.ClassId + ',' + imageButton.Text;
		setSelectedMonthOfClaim(SelectedMonthOfClaim, brandColor, Colors.White, true);
	}

	/// <summary>
	/// Sets the other status buttons to white and records the chosen status. It never colours the
	/// chosen button, because Status_Clicked has already done that before calling. With unselect
	/// set to true, all five buttons are set to white and SelectedStatus is left as it is, so
	/// callers clear it themselves.
	/// </summary>
	private void setSelectedStatus(string status, bool unselect)
	{
		if (unselect)
		{
			challengestatus.BackgroundColor = Colors.White;
			approvestatus.BackgroundColor = Colors.White;
			rejectstatus.BackgroundColor = Colors.White;
			submitstatus.BackgroundColor = Colors.White;
			resubmittedstatus.BackgroundColor = Colors.White;
		}
		else
		{
			// The status values are compared case-sensitively with the button ClassIds
			// "Submitted", "Challenged", "Approved", "Rejected" and "Resubmitted".
			if (status == "Submitted")
			{
				challengestatus.BackgroundColor = Colors.White;
				approvestatus.BackgroundColor = Colors.White;
				rejectstatus.BackgroundColor = Colors.White;
				resubmittedstatus.BackgroundColor = Colors.White;
				SelectedStatus = "Submitted";
			}
			else if (status == "Challenged")
			{
				submitstatus.BackgroundColor = Colors.White;
				approvestatus.BackgroundColor = Colors.White;
				rejectstatus.BackgroundColor = Colors.White;
				resubmittedstatus.BackgroundColor = Colors.White;
				SelectedStatus = "Challenged";
			}
			else if (status == "Approved")
			{
				submitstatus.BackgroundColor = Colors.White;
				challengestatus.BackgroundColor = Colors.White;
				rejectstatus.BackgroundColor = Colors.White;
				resubmittedstatus.BackgroundColor = Colors.White;
				SelectedStatus = "Approved";
			}
			else if (status == "Rejected")
			{
				submitstatus.BackgroundColor = Colors.White;
				challengestatus.BackgroundColor = Colors.White;
				approvestatus.BackgroundColor = Colors.White;
				resubmittedstatus.BackgroundColor = Colors.White;
				SelectedStatus = "Rejected";
			}
			else if (status == "Resubmitted")
			{
				submitstatus.BackgroundColor = Colors.White;
				challengestatus.BackgroundColor = Colors.White;
				approvestatus.BackgroundColor = Colors.White;
				rejectstatus.BackgroundColor = Colors.White;
				SelectedStatus = "Resubmitted";
			}
			else
			{
				// An unrecognised status sets all five buttons to white and leaves SelectedStatus
				// unchanged.
				challengestatus.BackgroundColor = Colors.White;
				approvestatus.BackgroundColor = Colors.White;
				rejectstatus.BackgroundColor = Colors.White;
				submitstatus.BackgroundColor = Colors.White;
				resubmittedstatus.BackgroundColor = Colors.White;
			}
		}
	}
	/// <summary>
	/// As with the claim month, the old sale-month button is restyled before SelectedMonthOfSale is
	/// replaced. The first call receives the stored "ClassId,Text" value, while the second receives
	/// the bare ClassId.
	/// </summary>
	private void MonthOfSaleClicked(object sender, EventArgs e)
	{
		setSelectedMonthOfSale(SelectedMonthOfSale, Colors.White, GrayColor, false);
		var imageButton = sender as Button;
		SelectedMonthOfSale = imageButton.ClassId + ',' + imageButton.Text;
		setSelectedMonthOfSale(imageButton.ClassId, brandColor, Colors.White, true);
	}

	// From Sales History/Invoice History page // To filter orders...
	private void Status_Clicked(object sender, EventArgs e)
	{
		var imageButton = sender as Button;
		// Uses the instance's PrimaryColor when it is non-empty, otherwise the fixed fallback
		// colour.
		imageButton.BackgroundColor = !string.IsNullOrEmpty(AppConstants.ApiUrl.InstanceInfoData.PrimaryColor) ? Microsoft.Maui.Graphics.Color.FromArgb(AppConstants.ApiUrl.InstanceInfoData.PrimaryColor)! : Microsoft.Maui.Graphics.Color.FromArgb("#f7931e");

		// The button's ClassId is passed as the status name, so it must match one of the strings
		// checked in setSelectedStatus.
		setSelectedStatus(imageButton.ClassId, false);
	}
	/// <summary>
	/// Writes the page state into the filter object for the current PageName, then closes only the
	/// top popup. If PageName matches none of the three names, nothing is written and the popup
	/// stays open.
	/// </summary>
	private async void btnSearch_Clicked(object sender, EventArgs e)
	{
		if (PageName == "InvoiceHistory")
		{
			// A date still at DateTime.MinValue becomes an empty string, meaning no bound. Start
			// dates use isoTimezone and end dates use isoToTimezone.
			AppConstants.Settings.InvoiceHistoryFilter.FromClaimDate = !ClaimFromDate.Equals(DateTime.MinValue) ? ClaimFromDate.ToString(isoTimezone): string.Empty;
			AppConstants.Settings.InvoiceHistoryFilter.ToClaimDate = !ClaimToDate.Equals(DateTime.MinValue) ? ClaimToDate.ToString(isoToTimezone) : string.Empty;
			AppConstants.Settings.InvoiceHistoryFilter.FromSellingDate = !SaleFromDate.Equals(DateTime.MinValue) ? SaleFromDate.ToString(isoTimezone) : string.Empty;
			AppConstants.Settings.InvoiceHistoryFilter.ToSellingDate = !SaleToDate.Equals(DateTime.MinValue) ?  SaleToDate.ToString(isoToTimezone) : string.Empty;
			AppConstants.Settings.InvoiceHistoryFilter.InvoiceNumber = InvoiceNo.Text;
			// A SelectedIndex of -1 means no product is picked, so SKU is sent empty.
			AppConstants.Settings.InvoiceHistoryFilter.SKU = productpicker.SelectedIndex > -1 ? productpicker.SelectedItem.ToString() : string.Empty;
			AppConstants.Settings.InvoiceHistoryFilter.isCancelledFilter = false;
			AppConstants.Settings.InvoiceHistoryFilter.Status = SelectedStatus;

			await MopupService.Instance.PopAsync(true);
		}
		//from Coupon History Page...
		else if (PageName == "CouponHistory")
		{
			// Coupon history filters on a single day. .Date drops the time part before formatting.
			AppConstants.Settings.SearchFilter.claimedDate = CouponClaimedDate != DateTime.MinValue ? CouponClaimedDate.Date.ToString(isoTimezone) : string.Empty;
			AppConstants.Settings.SearchFilter.productId = Productentry.Text;
			// On this page the shared InvoiceNo entry holds the coupon code.
			AppConstants.Settings.SearchFilter.couponCode = InvoiceNo.Text;
			AppConstants.Settings.SearchFilter.status = SelectedCouponHistoryStatus;

			await MopupService.Instance.PopAsync(true);
		}
		//from Sales Claim Page...
		else if (PageName == "SalesClaim")
		{
			// Sale dates are sent only while a month of sale is selected. Otherwise both bounds
			// are cleared, even if SaleFromDate or SaleToDate still holds a value.
			if (!string.IsNullOrEmpty(SelectedMonthOfSale))
			{
				AppConstants.Settings.SalesClaimFilter.FromSellingDate = (!SaleFromDate.Equals(DateTime.MinValue)) ? SaleFromDate.ToString(isoTimezone) : string.Empty;
				AppConstants.Settings.SalesClaimFilter.ToSellingDate = (!SaleToDate.Equals(DateTime.MinValue)) ?  SaleToDate.ToString(isoToTimezone) : string.Empty;
		}
			else
			{
				AppConstants.Settings.SalesClaimFilter.FromSellingDate = AppConstants.Settings.SalesClaimFilter.ToSellingDate = string.Empty;
			}

			AppConstants.Settings.SalesClaimFilter.InvoiceNumber = InvoiceNo.Text;
			AppConstants.Settings.SalesClaimFilter.Status = SelectedStatus;

			await MopupService.Instance.PopAsync(true);
		}
	}
	/// <summary>
	/// Resets the controls and fields for the current PageName, shows a toast, and leaves the popup
	/// open.
	/// </summary>
	private void btnClear_Clicked(object sender, EventArgs e)
	{
		if (PageName == "InvoiceHistory")
		{
			submitstatus.BackgroundColor = Colors.White;
			challengestatus.BackgroundColor = Colors.White;
			approvestatus.BackgroundColor = Colors.White;
			rejectstatus.BackgroundColor = Colors.White;
			SelectedStatus = string.Empty;
			productpicker.SelectedItem = string.Empty;
			// The month buttons are restyled from the current selections before those strings are
			// emptied, since an empty value cannot find its button.
			setSelectedMonthOfSale(SelectedMonthOfSale, Colors.White, GrayColor, false);
			SelectedMonthOfSale = string.Empty;
			setSelectedMonthOfClaim(SelectedMonthOfClaim, Colors.White, GrayColor, false);
			SelectedMonthOfClaim = string.Empty;
			// This reset must follow the month calls above, because setSelectedMonthOfClaim
			// rewrites ClaimFromDate and ClaimToDate even when unselecting.
			SaleFromDate = SaleToDate = ClaimFromDate = ClaimToDate = DateTime.MinValue;
			TheClaimDate.IsVisible = TheSaleDate.IsVisible = false;
			InvoiceNo.Text = string.Empty;
			// The invoice-history filter is emptied here as well, so the host page sees cleared
			// values without a Search.
			AppConstants.Settings.InvoiceHistoryFilter.FromClaimDate = string.Empty;
			AppConstants.Settings.InvoiceHistoryFilter.ToClaimDate = string.Empty;
			AppConstants.Settings.InvoiceHistoryFilter.FromSellingDate = string.Empty;
			AppConstants.Settings.InvoiceHistoryFilter.ToSellingDate = string.Empty;
			AppConstants.Settings.InvoiceHistoryFilter.InvoiceNumber = string.Empty;
			AppConstants.Settings.InvoiceHistoryFilter.Organisation = string.Empty;
			AppConstants.Settings.InvoiceHistoryFilter.SellingUser = string.Empty;
			AppConstants.Settings.InvoiceHistoryFilter.SKU = string.Empty;
			DependencyService.Get<IToast>().ShowToastMsg("Filters cleared");
		}
		else if (PageName == "SalesClaim")
		{
			// Only the buttons and page fields are reset here. SalesClaimFilter keeps its values
			// until the next Search or Close replaces them.
			setSelectedMonthOfSale(SelectedMonthOfSale, Colors.White, GrayColor, false);
			setSelectedStatus("", true);
			// The chained assignment empties both the sale-month selection and the invoice number
			// entry.
			SelectedMonthOfSale = InvoiceNo.Text = "";
			SelectedStatus = "";
			DependencyService.Get<IToast>().ShowToastMsg("Filters cleared");
		}
		else if (PageName == "CouponHistory")
		{
			inactivestatus.BackgroundColor = Colors.White;
			expiredstatus.BackgroundColor = Colors.White;
			notyetactivestatus.BackgroundColor = Colors.White;
			failedstatus.BackgroundColor = Colors.White;
			invalidstatus.BackgroundColor = Colors.White;
			redeemedstatus.BackgroundColor = Colors.White;
			usedstatus.BackgroundColor = Colors.White;
			SelectedCouponHistoryStatus = string.Empty;
			InvoiceNo.Text = string.Empty;
			Productentry.Text = string.Empty;
			CouponClaimedDate = DateTime.MinValue;
			// Replaces the whole coupon filter object instead of clearing each field.
			AppConstants.Settings.SearchFilter = new CouponClaimHistoryFilterSettings();
			DependencyService.Get<IToast>().ShowToastMsg("Filters cleared");
		}
	}

	/// <summary>
	/// Colours the clicked coupon-status button, sets the other six to white, and maps the button's
	/// ClassId to the status string sent in the filter. For example, "used" gives "Success" and
	/// "active" gives "not yet active". A ClassId outside the seven handled names colours the
	/// button but leaves SelectedCouponHistoryStatus as it was.
	/// </summary>
	private void CouponStatus_Clicked(object sender, EventArgs e)
	{
		var imageButton = sender as Button;
		imageButton.BackgroundColor = !string.IsNullOrEmpty(AppConstants.ApiUrl.InstanceInfoData.PrimaryColor) ? Microsoft.Maui.Graphics.Color.FromArgb(AppConstants.ApiUrl.InstanceInfoData.PrimaryColor)! : Microsoft.Maui.Graphics.Color.FromArgb("#f7931e");

		if (imageButton.ClassId == "used")
		{
			inactivestatus.BackgroundColor = Colors.White;
			expiredstatus.BackgroundColor = Colors.White;
			notyetactivestatus.BackgroundColor = Colors.White;
			failedstatus.BackgroundColor = Colors.White;
			invalidstatus.BackgroundColor = Colors.White;
			redeemedstatus.BackgroundColor = Colors.White;

			SelectedCouponHistoryStatus = "Success";
		}
		else if (imageButton.ClassId == "inactive")
		{
			usedstatus.BackgroundColor = Colors.White;
			expiredstatus.BackgroundColor = Colors.White;
			notyetactivestatus.BackgroundColor = Colors.White;
			failedstatus.BackgroundColor = Colors.White;
			invalidstatus.BackgroundColor = Colors.White;
			redeemedstatus.BackgroundColor = Colors.White;

			SelectedCouponHistoryStatus = "Failed";
		}
		else if (imageButton.ClassId == "expired")
		{
			usedstatus.BackgroundColor = Colors.White;
			inactivestatus.BackgroundColor = Colors.White;
			notyetactivestatus.BackgroundColor = Colors.White;
			failedstatus.BackgroundColor = Colors.White;
			invalidstatus.BackgroundColor = Colors.White;
			redeemedstatus.BackgroundColor = Colors.White;

			SelectedCouponHistoryStatus = "coupon expired";
		}
		else if (imageButton.ClassId == "active")
		{
			usedstatus.BackgroundColor = Colors.White;
			inactivestatus.BackgroundColor = Colors.White;
			expiredstatus.BackgroundColor = Colors.White;
			failedstatus.BackgroundColor = Colors.White;
			invalidstatus.BackgroundColor = Colors.White;
			redeemedstatus.BackgroundColor = Colors.White;

			SelectedCouponHistoryStatus = "not yet active";
		}
		else if (imageButton.ClassId == "failed")
		{
			usedstatus.BackgroundColor = Colors.White;
			invalidstatus.BackgroundColor = Colors.White;
			inactivestatus.BackgroundColor = Colors.White;
			expiredstatus.BackgroundColor = Colors.White;
			notyetactivestatus.BackgroundColor = Colors.White;
			redeemedstatus.BackgroundColor = Colors.White;

			SelectedCouponHistoryStatus = "failed";
		}
		else if (imageButton.ClassId == "invalid")
		{
			usedstatus.BackgroundColor = Colors.White;
			inactivestatus.BackgroundColor = Colors.White;
			expiredstatus.BackgroundColor = Colors.White;
			notyetactivestatus.BackgroundColor = Colors.White;
			failedstatus.BackgroundColor = Colors.White;
			redeemedstatus.BackgroundColor = Colors.White;

			SelectedCouponHistoryStatus = "invalid";
		}
		else if (imageButton.ClassId == "redeemed")
		{
			usedstatus.BackgroundColor = Colors.White;
			inactivestatus.BackgroundColor = Colors.White;
			expiredstatus.BackgroundColor = Colors.White;
			notyetactivestatus.BackgroundColor = Colors.White;
			failedstatus.BackgroundColor = Colors.White;
			invalidstatus.BackgroundColor = Colors.White;

			SelectedCouponHistoryStatus = "coupon is already redeemed";
		}
	}
	// To Close the current filter tab...
	private async void CloseFilterTapped(object sender, EventArgs e)
	{
		// All three filter objects are replaced, whichever page opened the popup, so closing
		// discards every pending filter.
		AppConstants.Settings.InvoiceHistoryFilter = new InvoiceClaimFilter();
		AppConstants.Settings.SalesClaimFilter = new InvoiceClaimFilter();
		AppConstants.Settings.SearchFilter = new CouponClaimHistoryFilterSettings();
		// PopAllAsync closes every popup on the Mopups stack, not just this one.
		await MopupService.Instance.PopAllAsync(true);
	}

	private void CouponClaimDatePicker_DateSelected(object sender, DateChangedEventArgs e)
	{
		// The picker's Date is read through .Value, so it must hold a date when this event fires.
		CouponClaimedDate = CouponClaimDatePicker.Date.Value;
	}

	private void CouponClaimDatePicker_Focused(object sender, FocusEventArgs e)
	{
		// Seeds CouponClaimedDate when the picker gains focus, using today if the picker holds
		// DateTime.MinValue. This way, accepting the picker without changing its date still sets a
		// claim date.
		CouponClaimedDate = CouponClaimDatePicker.Date.Equals(DateTime.MinValue) ? DateTime.Today.Date : CouponClaimDatePicker.Date.Value;
	}

	private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
	{
		// Tapping the surrounding area focuses the product picker, so the tap opens its list.
		productpicker.Focus();
	}
}
