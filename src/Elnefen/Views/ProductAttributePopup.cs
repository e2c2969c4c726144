/*
 * Shows product attributes in a grid popup, turns the chosen attribute into a new Product stamped
 * with the current user's profile, and on submit passes that product to the popup beneath it.
 * Selection replaces the held product, and submit pops this popup, then casts the first entry of
 * the remaining popup stack to INavigatedProduct and calls AddProduct. Cancel only pops. Both
 * buttons first check the popup stack and show a toast when it is empty.
 */
using Bit.Client.Custom.Enums;
using Bit.Client.Custom.Models;
using Bit.Services.Custom.DataServices.RalnoZa;
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Maui.Extensions;
using Mopups.Services;
using XC = Bit.CustomArchitecture;

namespace ALNERIO.Achievo.Views;

public partial class ProductAttributePopup
{
    /// <summary>
    /// Product that submit passes on; it starts as the constructor argument and is replaced on each
    /// attribute selection.
    /// </summary>
    private Product _currentProduct;
    private bool _isSearching = false;
    private int _currentPage = 1;
    private int _totalPages = 1;
    private int _numberOfRecords;
    private CancellationTokenSource _cancellationTokenSource;
    private CancellationTokenSource _searchCancellationTokenSource;

    public ProductAttributePopup(Product currentProduct)
    {
        // The binding uses the product given here; later selections change only the field, not
        // BindingContext.
        BindingContext = currentProduct;
        _currentProduct = currentProduct;
        
        InitializeComponent();
    }

    private void AddProductToPage(Product product)
    {
        _currentProduct = product;
    }

    private async void ButtonSubmit_Clicked(object sender, EventArgs e)
    {
        XC.Navigation.DisplayActivityIndicator();
        var popupPages = MopupService.Instance.PopupStack;

        if (popupPages.Count > 0)
        {
            XC.Navigation.HideActivityIndicator();

            // Builds a quoted, comma-separated id list of the profile's products plus the current
            // one, for example profile ids A and B with current C give 'A','B','C'; an empty
            // profile list gives '','C'.
            var newString = $"'{string.Join("','", XC.Global.RalnoZaUserProfile.Products.Select(x => x.Id))}','{_currentProduct.Id}'";

            // The pop must happen before the cast below, since the cast reads the first entry of
            // the stack that remains and throws if it is not an INavigatedProduct.
            await XC.Navigation.MopupService.PopAsync(true);
            Task.Delay(1);

            ((INavigatedProduct)XC.Navigation.MopupService.PopupStack.FirstOrDefault()).AddProduct(_currentProduct, newString);
        }
        else
        {
            XC.Navigation.HideActivityIndicator();
            XC.Navigation.Toast.Show("No Active Popup");
            return;
        }
    }

    private async void ButtonCancel_Clicked(object sender, EventArgs e)
    {
        XC.Navigation.DisplayActivityIndicator();
        var popupPages = MopupService.Instance.PopupStack;

        if (popupPages.Count > 0)
        {
            XC.Navigation.HideActivityIndicator();

            await XC.Navigation.MopupService.PopAsync(true);
            Task.Delay(1);
        }
        else
        {
            XC.Navigation.HideActivityIndicator();
            XC.Navigation.Toast.Show("No Active Popup");
            return;
        }
    }

    private async void ProductStructure_ItemSelected(object sender, Microsoft.Maui.Controls.SelectionChangedEventArgs e)
    {
       // Deselection events arrive with an empty selection and are ignored.
       if (e.CurrentSelection == null || e.CurrentSelection.Count == 0)
            return;

        XC.Navigation.DisplayActivityIndicator();

        if (e.CurrentSelection.FirstOrDefault() is ProductAttributes selectedAttributes)
        {
            // Each selection makes a new Guid, so only the last selected attribute's product is
            // kept.
            AddProductToPage(new Product
            {
                RalnoZaUserId = XC.Global.RalnoZaUserProfile.RalnoZaUserId,
                CreatedBy = XC.Global.RalnoZaUserProfile.Email,
                CreatedByUserId = XC.Global.RalnoZaUserProfile.RalnoZaUserId.ToString(),
                Id = Guid.NewGuid(),
                UpdatedBy = XC.Global.RalnoZaUserProfile.Email,
                UpdatedByUserId = XC.Global.RalnoZaUserProfile.RalnoZaUserId.ToString(),
                Image = selectedAttributes.ImageUrl,
                Name = selectedAttributes.Name,
                Attributes = selectedAttributes
            });
        }
        else
        {
            ((global::Maui.DataGrid.DataGrid)sender).SelectedItem = null;
            XC.Navigation.HideActivityIndicator();
            XC.Navigation.Toast.Show("An Error Occurred");
        }

        XC.Navigation.HideActivityIndicator();
    }
}
