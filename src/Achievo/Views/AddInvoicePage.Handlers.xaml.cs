/*
 * Builds the invoice page's dynamic form sections and handles its UI events.
 * SetMandatoryOfflineFields and SetEntryLayout return StackLayouts whose controls write back into
 * page state. The invoice number goes into requestPayLoad. Other entries go through SetData, keyed
 * by each entry's ClassId. Organisation fields also get a type-ahead list filtered from
 * orgDataVal. The date handlers swap the invoiceDateEntry text display for the invoicedate picker
 * and pass the picked date to the view model, while OnAppearing restores saved line items from
 * AppConstants.ClaimItems.
 */
using System;
using System.Linq;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.Models;
using static ALNERIO.Achievo.Models.Claim;
using static ALNERIO.Achievo.Models.InvoiceSubsmissionRequestModel;
using ALNERIO.Achievo.ViewModels;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using ReactiveUI.Maui;
using static ALNERIO.Achievo.Models.InvoiceSubsmissionRequestModel.InvoiceSubmissionRequest;

namespace ALNERIO.Achievo.Views;

public partial class AddInvoicePage : ReactiveContentPage<AddInvoicePageViewModel>
{
	public StackLayout SetMandatoryOfflineFields()
	{
		var invoiceDatelabel = new Label { HorizontalOptions = LayoutOptions.FillAndExpand, Text = "Date Of Sale", FontAttributes = FontAttributes.Bold, TextColor = Colors.DarkOrange };
		// Minimum and maximum are both today, so today is the only date this picker can offer.
		var invoiceDate = new CustomDatePicker { PlaceHolder = "    ", MaximumDate = DateTime.Today, MinimumDate = DateTime.Today, Format = "yyyy-MM-dd", _originalFormat = "yyyy-MM-dd", NullableDate = null };
		var invoiceLabel = new Label { HorizontalOptions = LayoutOptions.FillAndExpand, Text = "Invoice Number", FontSize = 14, TextColor = Color.FromArgb("#505050"), FontFamily = "Metropolis-Regular" };
		var InvoiceEntry = new Entry { HorizontalOptions = LayoutOptions.FillAndExpand, FontAttributes = FontAttributes.Bold };

		// Every keystroke overwrites requestPayLoad.invoiceNumber with the entry's full current
		// text.
		InvoiceEntry.TextChanged += (sender, e) =>
		{
			requestPayLoad.invoiceNumber = InvoiceEntry.Text;
		};

		var outStack = new StackLayout
		{
			Orientation = StackOrientation.Vertical,
			Margin = 0,
			Padding = 0,
			Children =
			{
				{
					invoiceDatelabel
				},
				{
					invoiceDate
				},
				{
					invoiceLabel
				},
				{
					InvoiceEntry
				}
			}
		};

		return outStack;
	}

	public StackLayout SetEntryLayout(FieldArray data)
	{
		// Required fields get an asterisk on the label only, so a required destination "Serial"
		// shows "Serial*", while the entry placeholder stays "Serial".
		var placeholder = data.required ? data.destination + "*" : data.destination;
		var filterlistview = new ListView()
		{
			HeightRequest = 90,
			SeparatorVisibility = SeparatorVisibility.None,
			HasUnevenRows = false,
			BackgroundColor = Color.FromArgb("#121212")
		};

		// The suggestion list stays hidden until typed text produces at least one match.
		filterlistview.IsVisible = false;

		var stack = new StackLayout
		{
			Orientation = StackOrientation.Vertical,
			Margin = 0,
			Padding = 0
		};

		var entry = new Entry
		{
			HorizontalOptions = LayoutOptions.FillAndExpand,
			Placeholder = data.destination,
			FontSize = 19,
			TextColor = Color.FromArgb("#113564"),
			FontFamily = "Metropolis-SemiBold",
			ClassId = data.destination,
			Text = !string.IsNullOrEmpty(data.valueAsString) ? data.valueAsString : string.Empty,
			IsVisible = true
		};

		entry.TextChanged += (sender, e) =>
		{
			try
			{
				// This is a case-insensitive substring test on the destination, so only fields
				// whose destination mentions "organisation" get suggestions.
				if (data.destination.ToLower().Contains("organisation"))
				{
					entryDealerText = entry.Text;
					if (!string.IsNullOrEmpty(entryDealerText))
					{
						filterlistview.IsVisible = true;
						// Matching is a case-insensitive substring search, so typing "ab" keeps
						// "Cabot Ltd" but drops "Delta".
						var filterlist = orgDataVal.Where(x =>
						x.organisationName.ToLower().IndexOf((entryDealerText.ToLower())) != -1
						).Select(x => x.organisationName).ToList();

						// With no matches the list is hidden rather than shown empty at its
						// 90-unit height.
						if (filterlist.Count() == 0)
							filterlistview.IsVisible = false;
						else
						{
							filterlistview.IsVisible = true;
							filterlistview.ItemsSource = filterlist;
						}
					}
					else
					{
						filterlistview.IsVisible = false;
					}
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex);
			}
			var classId = ((Entry)sender).ClassId;
			var value = entry.Text;
			// SetData runs after the try block, so the value is stored even when filtering throws.
			SetData(entry.ClassId, value);
		};

		filterlistview.ItemTapped += (sender, e) =>
		{
			// Setting Text raises TextChanged again, which reruns the filter and reshows the list,
			// so the list must be hidden after this line.
			entry.Text = e.Item.ToString();
			filterlistview.IsVisible = false;
			// First picks the first organisation with exactly the tapped name.
			selectedDealer = orgDataVal.Where(x => x.organisationName.Equals(e.Item.ToString())).Select(x => x.organisationName).First();
		};

		var label = new Label
		{
			HorizontalOptions = LayoutOptions.FillAndExpand,
			Text = placeholder,
			FontSize = 14,
			TextColor = Color.FromArgb("#505050"),
			FontFamily = "Metropolis-Regular"
		};

		// The children are added in the order label, suggestions, entry, so suggestions appear
		// above the entry.
		stack.Children.Add(label);
		stack.Children.Add(filterlistview);
		stack.Children.Add(entry);

		return stack;
	}

	void invoiceDate_Focused(System.Object sender, Microsoft.Maui.Controls.FocusEventArgs e)
	{
		// The swap is queued on the main thread because it changes visible controls.
		MainThread.BeginInvokeOnMainThread(() =>
		{
			invoicedate.IsVisible = true;
			// A picker date equal to DateTime.MinValue is shown as today. Any other date is shown
			// in dd/MM/yyyy format.
			invoiceDateEntry.Text = invoicedate.Date == DateTime.MinValue ? DateTime.Now.ToString("dd/MM/yyyy") : invoicedate.Date?.ToString("dd/MM/yyyy");
			invoiceDateEntry.IsVisible = false;
			invoicedate.Focus();
		});
	}
	void invoicedate_DateSelected(System.Object sender, Microsoft.Maui.Controls.DateChangedEventArgs e)
	{
		invoiceDateEntry.Text = invoicedate.Date?.ToString("dd/MM/yyyy");
		// A null picker date leaves the view model's existing InvoiceDate unchanged.
		ViewModel.InvoiceDate = invoicedate.Date ?? ViewModel.InvoiceDate;
	}
	void RemoveProduct_Tapped(System.Object sender, System.EventArgs e)
	{
		// The tapped image's BindingContext is the line item of its row.
		var _binding = (sender as Image).BindingContext as SalesLineItem;
		ViewModel.RemoveProduct(_binding);
	}

	protected override bool OnBackButtonPressed()
	{
		return base.OnBackButtonPressed();

	}

	protected override void OnAppearing()
	{
		base.OnAppearing();
		// When saved items exist, the item list height is 70 per item, so 3 items give 210. The
		// add-items section is then shown and the add-product section is hidden. Otherwise the
		// picker date is reset to now.
		if (AppConstants.ClaimItems.lineItems != null && AppConstants.ClaimItems.lineItems.Count > 0)
		{
			addProductFormContents.Content = OuterLayout;
			productCount.Text = string.Empty;
			lstLineItems.ItemsSource = ViewModel.LineItemCollection = AppConstants.ClaimItems.lineItems;
			ViewModel.ProductListHeight = ViewModel.LineItemCollection.Count > 0 ? ViewModel.LineItemCollection.Count * 70 : 0;
			ViewModel.AddItemsVisible = ViewModel.LineItemCollection.Count > 0;
			ViewModel.AddProductVisible = !ViewModel.AddItemsVisible;
			productCount.Text = AppConstants.ClaimItems.lineItems.Count > 0 ? AppConstants.ClaimItems.lineItems.Count.ToString() : "0";

		}
		else
			invoicedate.Date = DateTime.Now;
	}
	/// <summary>
	/// This does the same swap as invoiceDate_Focused, but it runs directly on the calling thread.
	/// </summary>
	void DatePicker_Tapped(System.Object sender, System.EventArgs e)
	{
		invoicedate.IsVisible = true;
		invoiceDateEntry.Text = invoicedate.Date == DateTime.MinValue ? DateTime.Now.ToString("dd/MM/yyyy") : invoicedate.Date?.ToString("dd/MM/yyyy");
		invoiceDateEntry.IsVisible = false;
		invoicedate.Focus();
	}

	async void uploadInvoice_Tapped(System.Object sender, System.EventArgs e)
	{
		// The action sheet returns the chosen button's text, so Cancel or dismissal matches no
		// case and does nothing.
		var action = await DisplayActionSheet("Select", "Cancel", null, "Take Picture", "Choose file from Storage");

		switch (action)
		{
			case "Take Picture":
				ViewModel.onCameraChoice();
				break;
			case "Choose file from Storage":
				ViewModel.OnFilePickerChosen();
				break;
		}
	}
	async void backBtn_Clicked(System.Object sender, System.EventArgs e)
	{
		// The resubmit flag is cleared before the page is popped.
		AppConstants.resubmit = false;
		await Navigation.PopAsync();
	}
}
