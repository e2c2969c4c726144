/*
 * A popup page that lets the user pick a product for an invoice claim against a dealer that was
 * chosen earlier. The constructor starts an asynchronous fetch of product descriptions from
 * ClaimService. The fetched products then fill both the Products collection and the picker's text
 * items in the same order, so a picker index maps straight to a product. Changing the picker
 * selection sets SelectedProducts. Submit passes that product and the dealer on to ScanCouponPage.
 */
using System;
using System.Collections.ObjectModel;
using System.Net;
using ALNERIO.Achievo.Models;
using static ALNERIO.Achievo.Models.Claim;
using ALNERIO.Achievo.Service.Services;
using Mopups.Pages;
using Mopups.Animations;
using Mopups.Enums;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ALNERIO.Achievo.Views;

public partial class InvoiceClaimPopupPage : PopupPage
{

    private ObservableCollection<Products> _products;
    private Products _selectedProduct;

    public ObservableCollection<Products> Products
    {
        get { return _products; }
        set
        {
            _products = value;
            // Passing null raises change notification for every property of the page, not only
            // this one.
            OnPropertyChanged(null);
        }
    }

    public Products SelectedProduct
    {
        get { return _selectedProduct; }
        set
        {
            _selectedProduct = value;
            OnPropertyChanged(null);
        }
    }

    /// <summary>
    /// Holds the deserialized response; it starts as an empty instance, so it is never null before
    /// the fetch completes.
    /// </summary>
    public ProductResponse producted { get; set; }= new ProductResponse();
    public Products SelectedProducts { get; set; }
    public Dealers SelectedDealer { get; set; }
    public InvoiceClaimPopupPage(Dealers selectedDealer)
    {
        try
        {
            InitializeComponent();

            SelectedDealer = selectedDealer;
            Products = new ObservableCollection<Products>();
            // Not awaited: the constructor goes on once the fetch first yields, and PopulatePicker
            // later clears and refills the picker.
            LoadProducts();
            if (Application.Current.PlatformAppTheme == AppTheme.Dark)
            {
                // Dark theme gets a near-black frame, and any other theme gets white.
                PopupFrame.BackgroundColor = Color.FromHex("#121212");
            }
            else
            {
                PopupFrame.BackgroundColor = Colors.White;
            }

            foreach (var product in _products)
            {
                ProductPicker.Items.Add(product.productDescription);
            }

            // If there are any items in the Picker
            if (_products.Count > 0)
            {
                // Set the first item as the selected one
                ProductPicker.SelectedIndex = 0;
            }
        }
         catch(Exception e) {
             Console.WriteLine(e);
         }
    }

    private async Task LoadProducts()
    {
        try
        {
            ClaimService claimService = new ClaimService();

            var result = await claimService.FetchProductDescriptions();

            // Deserialization happens only for a 200 response that has content; any other status
            // or empty body shows an alert instead.
            if (result.Content != null && result.StatusCode == HttpStatusCode.OK)
            {
                producted = JsonConvert.DeserializeObject<ProductResponse>(result.Content);

                // Populate the picker with the product descriptions
                PopulatePicker();
            }
            else
            {
                // Display an error message if products could not be fetched
                await DisplayAlert("Error", "Failed to fetch products.", "OK");
            }
        }
        catch (Exception ex)
        {
            // Display any exceptions that occur during the fetch
            Console.WriteLine("Error: An error occurred while loading products: " + ex.Message);
            // Exceptions from the fetch or from deserialization are logged and shown, so the page
            // stays open with whatever the picker already held.
            await DisplayAlert("Error", "An error occurred while loading products: " + ex.Message, "OK");
        }
    }

    private void PopulatePicker()
    {
        // Clear the existing items in the Picker
        ProductPicker.Items.Clear();

        // Add product descriptions to the Picker
        foreach (var product in producted.ProductDetails)
        {
            // The collection and the picker items are appended together, which keeps index i in
            // both referring to the same product.
            Products.Add(product);

            ProductPicker.Items.Add(product.productDescription);

        }

        // If there are any items in the Picker
        if (producted.ProductDetails.Count > 0)
        {
            // Set the first item as the selected one
            ProductPicker.SelectedIndex = 0;
        }
    }

    protected override bool OnBackButtonPressed()
    {
        return base.OnBackButtonPressed();
    }

    private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
    {

        // Closes the topmost popup on the Mopups stack, which dismisses this page without
        // submitting.
        await Mopups.Services.MopupService.Instance.PopAsync();
    }

    private async void Submit_Clicked(object sender, EventArgs e)
    {
        // SelectedProducts is only set by the picker handler, so an empty product list leads to
        // the alert branch.
        if (SelectedProducts != null)
        {
            // The empty string is passed as the second ScanCouponPage argument alongside the
            // chosen dealer and product.
            await Navigation.PushAsync(new ScanCouponPage(SelectedDealer, string.Empty, SelectedProducts));
            Console.WriteLine("Your selected Product is: " + JsonConvert.SerializeObject(SelectedDealer) + JsonConvert.SerializeObject(SelectedProducts));
      
        }
        else
        {
            UserDialogs.Instance.Alert("Select a product to proceed", "Product not available");
        }
    }

    private void ProductSelection_SelectedIndexChanged(object sender, EventArgs e)
    {
        Picker picker = sender as Picker;
        // An index of -1 means nothing is selected, for example right after the items are cleared.
        // For index 2, the third product added by PopulatePicker is chosen.
        if (picker.SelectedIndex != -1)
        {
            // Get the selected product object
         SelectedProducts = Products[picker.SelectedIndex];
         
        }
    }
}
