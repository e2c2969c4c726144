using ALNERIO.Achievo.Constants;
using static ALNERIO.Achievo.Models.Claim;
using ALNERIO.Achievo.ViewModels;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Platform;
using System.Collections.ObjectModel;
using Acr.UserDialogs;
using Newtonsoft.Json;

namespace ALNERIO.Achievo.Views;

/// <inheritdoc/>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AddNewProductPage : ReactiveUI.Maui.ReactiveContentPage<AddNewProductPageViewModel>
{
	private Models.Claim.Product _SelectedProduct;
    public List<Models.InvoiceSubsmissionRequestModel.FieldArray> AdditionalLineItemFieldsOn { get; set; }
    public Models.InvoiceSubsmissionRequestModel.InvoiceSubmissionRequest requestPayLoad { get; set; }

    StackLayout OuterLayout = new StackLayout();
    public bool AddProductBtnTriggered = true;

    public ObservableCollection<getProductListDetails> getProducts = new();

    string entryDealerText = string.Empty;
    string selectedDealer = string.Empty;
    public Models.InvoiceClaim.AdditonalAttributes additonalProductAttributes = new Models.InvoiceClaim.AdditonalAttributes();
    
    /// <summary>
    /// Initializes a new instance of the <see cref="AddNewProductPage"/> class.
    /// </summary>
    public AddNewProductPage(Models.Claim.Dealers selectedDealer)
	{
		InitializeComponent();

		// The Add button starts disabled; this page never enables it.
		AddProduct.IsEnabled = false;

		// The view model receives the dealer chosen on the previous page, and AddProduct_Clicked
		// passes the view model's SelectedDealer on to ScanCouponPage.
		ViewModel = new AddNewProductPageViewModel(selectedDealer);
    }

    /// <summary>
    /// Back from SearchProductPage: the product picked there becomes a line item of the claim
    /// (AppConstants.ClaimItems.lineItems, which AddInvoicePage shows), and the claim form comes back.
    /// </summary>
    protected override async void OnAppearing()
    {
        base.OnAppearing();
        if (AppConstants.InvoiceTransitData.InvoiceClaimTransitData is Models.Claim.Product picked)
        {
            AppConstants.InvoiceTransitData.InvoiceClaimTransitData = null;
            await AddLineAndReturn(picked.id, picked.externalIdentifier);
        }
    }

    /// <summary>
    /// The chosen product becomes a line item of the claim, and the claim form comes back.
    /// </summary>
    private async Task AddLineAndReturn(string productId, string productName)
    {
        AppConstants.ClaimItems.lineItems.Add(new Models.InvoiceSubsmissionRequestModel.InvoiceSubmissionRequest.SalesLineItem
        {
            product = productId,
            productName = productName,
            additionalAttributes = new List<Models.InvoiceSubsmissionRequestModel.InvoiceSubmissionRequest.addAttr>()
        });
        await Navigation.PopAsync();
    }

    async private void backBtn_Clicked(object sender, EventArgs e)
    {
        await Navigation.PopAsync();
    }
    /// <summary>
    /// Called when the entry field given is focused.
    /// </summary>
    async void product_Focused(object sender, FocusEventArgs e)
    {
        try
        {
            await Navigation.PushAsync(new SearchProductPage(AppConstants.InvoiceTransitData.InvoiceClaimTransitData, AppConstants.InvoiceTransitData.isAdditionalLineItemField, AppConstants.InvoiceTransitData.AdditionalFieldItems));
        }
        catch (Exception ex)
        {
            // Navigation failures are only written to the console; the user sees nothing.
            Console.WriteLine(ex);
        }
    }

    /// <summary>
    /// Handles the Event of item tapped for the product autolist: the tapped product (an item of
    /// FilteredProducts) becomes a line of the claim.
    /// </summary>
    private async void productAutoList_ItemTapped(object sender, ItemTappedEventArgs e)
    {
        try
        {
            var tapped = (Products)e.Item;
            product.Text = tapped.productDescription;
            filterlistview.IsVisible = false;
            selectedDealer = tapped.productID;

            AppConstants.existingProductId = selectedDealer;
            await AddLineAndReturn(tapped.productID, tapped.productDescription);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }
    /// <summary>
    /// Handles the Event of entry(Select Item *) for the product autolist
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    void product_TextChanged(object sender, TextChangedEventArgs e)
    {
        try
        {
            entryDealerText = product.Text;
            if (!string.IsNullOrEmpty(entryDealerText))
            {
                filterlistview.IsVisible = true;
                // Matching is a case-insensitive substring test on externalIdentifier, so "ab"
                // finds "XAB-10"; only the identifier strings become the list items.
                var searchProducts = getProducts.Where(x => x.externalIdentifier.ToLower().IndexOf(entryDealerText.ToLower()) != -1).Select(x=>x.externalIdentifier).ToList();
                if(searchProducts.Count == 0)
                {
                    filterlistview.IsVisible = false;
                }
                else
                {
                    filterlistview.IsVisible = true;
                    // Replacing ItemsSource with the plain string list means tapped items would
                    // be identifiers rather than products.
                    filterlistview.ItemsSource = searchProducts;
                }
            }
            else
            {
                // An empty entry hides the suggestion list.
                filterlistview.IsVisible = false;
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }
    /// <summary>
    /// Opens ScanCoupon Page on tapping the AddProductButton
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    async private void AddProduct_Clicked(object sender, EventArgs e)
    {
        // The check reads the view model's SelectedProduct, not the id stored by the list tap, so
        // a tap alone does not pass this check.
        if (ViewModel.SelectedProduct is not null)
        {
            await Navigation.PushAsync(new ScanCouponPage(ViewModel.SelectedDealer, string.Empty, ViewModel.SelectedProduct, null));
            Console.WriteLine("Your selected Product is: "+JsonConvert.SerializeObject(ViewModel.SelectedDealer)+JsonConvert.SerializeObject(ViewModel.SelectedProduct) );
        }
        else
        {
            UserDialogs.Instance.Alert("Select a product to proceed", "Product not available");
        }
    }
}
