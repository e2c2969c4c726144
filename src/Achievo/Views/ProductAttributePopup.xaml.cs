/*
 * Lets the user look up products by up to six attribute values in a popup. The constructor starts
 * a request for header names that is not awaited. Each non-empty header shows one entry and one
 * column title, and becomes that entry's Title and ClassId. Submitting sends each entry's ClassId
 * as the attribute name and its text as the value, then binds the returned list to the results
 * view. Choosing a result, by selection or by tapping an image, writes the product id and external
 * identifier to shared AppConstants fields and closes the popup.
 */
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.Models;
using static ALNERIO.Achievo.Models.Claim;
using Microsoft.Maui.Controls.Shapes;
using Mopups.Pages;
using Mopups.Services;
using Newtonsoft.Json;
using System.Net;
using static Microsoft.Maui.ApplicationModel.Permissions;

namespace ALNERIO.Achievo.Views;

public partial class ProductAttributePopup : PopupPage
{
    public List<getListOfProductByAttributes> getListOf { get; set; }
    public List<getListOfProductByAttributes> selectedItems { get; set; }
    public getProductsByAttributes product { get; set; } = new getProductsByAttributes();
    public ProductAttributePopup()
    {
        InitializeComponent();
        // The call is not awaited, so the constructor carries on while the request is pending and
        // the header fields are filled in later.
        getProductHeaders();
        ProductStructures.IsVisible = false;
        activityIndicator.IsRunning = false;
        getListOf = new List<getListOfProductByAttributes>();
        selectedItems = new List<getListOfProductByAttributes>();
        BindingContext = this;
        ProductStructure.IsVisible = false;
        // Cleared on every open, so if the popup is cancelled the caller finds getProduct empty.
        AppConstants.getProduct = string.Empty;
    }

    private async void getProductHeaders()
    {
        try
        {
            // claimService
            var response = await App.claimService.GetProductHeader(AppConstants.Settings.InvoiceClaimProductMasterID, AppConstants.Settings.InvoiceClaimConfig);
            if (response.Content != null && response.StatusCode == HttpStatusCode.OK)
            {
                List<string> headers = JsonConvert.DeserializeObject<List<string>>(response.Content);

                // Position in the header list picks the entry, e.g. headers ["Size", "", "Color"]
                // show Entry1 and Entry3, hide Entry2, and hide Entry4 to Entry6 because the count
                // is 3.
                Entry1.IsVisible = headers.Count > 0 && !string.IsNullOrEmpty(headers[0]) ? true : false;
                Entry2.IsVisible = headers.Count > 1 && !string.IsNullOrEmpty(headers[1]) ? true : false;
                Entry3.IsVisible = headers.Count > 2 && !string.IsNullOrEmpty(headers[2]) ? true : false;
                Entry4.IsVisible = headers.Count > 3 && !string.IsNullOrEmpty(headers[3]) ? true : false;
                Entry5.IsVisible = headers.Count > 4 && !string.IsNullOrEmpty(headers[4]) ? true : false;
                Entry6.IsVisible = headers.Count > 5 && !string.IsNullOrEmpty(headers[5]) ? true : false;

                Entry1.Title = headers.Count > 0 && !string.IsNullOrEmpty(headers[0]) ? headers[0] : "";
                Entry2.Title = headers.Count > 1 && !string.IsNullOrEmpty(headers[1]) ? headers[1] : "";
                Entry3.Title = headers.Count > 2 && !string.IsNullOrEmpty(headers[2]) ? headers[2] : "";
                Entry4.Title = headers.Count > 3 && !string.IsNullOrEmpty(headers[3]) ? headers[3] : "";
                Entry5.Title = headers.Count > 4 && !string.IsNullOrEmpty(headers[4]) ? headers[4] : "";
                Entry6.Title = headers.Count > 5 && !string.IsNullOrEmpty(headers[5]) ? headers[5] : "";

                ColumnTitle1.IsVisible = headers.Count > 0 && !string.IsNullOrEmpty(headers[0]) ? true : false;
                ColumnTitle2.IsVisible = headers.Count > 1 && !string.IsNullOrEmpty(headers[1]) ? true : false;
                ColumnTitle3.IsVisible = headers.Count > 2 && !string.IsNullOrEmpty(headers[2]) ? true : false;
                ColumnTitle4.IsVisible = headers.Count > 3 && !string.IsNullOrEmpty(headers[3]) ? true : false;
                ColumnTitle5.IsVisible = headers.Count > 4 && !string.IsNullOrEmpty(headers[4]) ? true : false;
                ColumnTitle6.IsVisible = headers.Count > 5 && !string.IsNullOrEmpty(headers[5]) ? true : false;

                // ClassId keeps the header name so the submit handler can send it as the attribute
                // name; hidden entries get "".
                Entry1.ClassId = headers.Count > 0 && !string.IsNullOrEmpty(headers[0]) ? headers[0] : "";
                Entry2.ClassId = headers.Count > 1 && !string.IsNullOrEmpty(headers[1]) ? headers[1] : "";
                Entry3.ClassId = headers.Count > 2 && !string.IsNullOrEmpty(headers[2]) ? headers[2] : "";
                Entry4.ClassId = headers.Count > 3 && !string.IsNullOrEmpty(headers[3]) ? headers[3] : "";
                Entry5.ClassId = headers.Count > 4 && !string.IsNullOrEmpty(headers[4]) ? headers[4] : "";
                Entry6.ClassId = headers.Count > 5 && !string.IsNullOrEmpty(headers[5]) ? headers[5] : "";

            }
        }
        catch (Exception ex)
        {
            // Failures are only logged, and the entries keep whatever visibility and titles the
            // markup gave them.
            Console.WriteLine(ex);
        }
    }

    private async void ButtonSubmit_Clicked(object sender, EventArgs e)
    {
        try
        {

            activityIndicator.IsRunning = true;
            getProductsByAttributes request = new getProductsByAttributes();
            // All six pairs are sent, including hidden entries, which go out with an empty name
            // and whatever their Text holds.
            request.productConfig = new List<products>()
            {
                new products() {name = Entry1.ClassId, value = Entry1.Text},
                new products() {name = Entry2.ClassId, value = Entry2.Text},
                new products() {name = Entry3.ClassId, value = Entry3.Text},
                new products() {name = Entry4.ClassId, value = Entry4.Text},
                new products() {name = Entry5.ClassId, value = Entry5.Text},
                new products() {name = Entry6.ClassId, value = Entry6.Text},
            };

            var response = await App.claimService.GetProductByAttributes(request);
            if (response.Content != null && response.StatusCode == HttpStatusCode.OK)
            {
                var jsonString = response.Content;
                ProductStructures.IsVisible = true;
                ProductStructure.IsVisible = true;
                var settings = new JsonSerializerSettings();
                // Replaces the earlier result list on each successful submit, so a new search
                // discards the previous results.
                this.getListOf = JsonConvert.DeserializeObject<List<getListOfProductByAttributes>>(jsonString, settings);
                ProductStructure.ItemsSource = getListOf;
            }
            activityIndicator.IsRunning = false;

        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    private async void ButtonCancel_Clicked(object sender, EventArgs e)
    {
        try
        {
            // Closes without touching AppConstants, so getProduct stays empty as the constructor
            // left it.
            await MopupService.Instance.PopAsync();
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    private async void ProductStructure_ItemSelected(object sender, SelectionChangedEventArgs e)
    {
        try
        {
            // Only the first selected item is used; an empty selection throws here, is caught and
            // logged, and the popup stays open.
            var item = e.CurrentSelection[0] as getListOfProductByAttributes;
            // Setting both shared fields before PopAsync means they are already in place once the
            // popup has closed.
            AppConstants.getProduct = item.externalIdentifier;
            AppConstants.existingProductId = item.productId;
            await MopupService.Instance.PopAsync();
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    private async void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        try
        {
            // The image's ClassId is split on commas, with the product id first and the external
            // identifier second, e.g. "42,ABC-1" gives existingProductId "42" and getProduct
            // "ABC-1". With fewer than two parts the indexing below throws, the error is logged
            // and the popup stays open.
            var item = (sender as Image).ClassId.Split(",");
            AppConstants.existingProductId = item[0];
            AppConstants.getProduct = item[1];
            await MopupService.Instance.PopAsync();
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }
}
