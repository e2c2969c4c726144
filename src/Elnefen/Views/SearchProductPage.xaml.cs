/*
 * Lets the user pick a product from a searchable list and passes the choice out through the shared
 * AppConstants.InvoiceTransitData rather than a return value. The constructor builds the view
 * model, and activation binds the list, search box and header to it. Typing refilters the visible
 * list, and selecting an item writes the transit data and pops the page.
 */
using System.Collections.ObjectModel;
using ALNERIO.Achievo.Constants;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls.Xaml;
using Mopups.Services;
using ReactiveUI;

namespace ALNERIO.Achievo.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SearchProductPage
{
    bool isAdditionalField = false;
    private List<ALNERIO.Achievo.Models.InvoiceSubsmissionRequestModel.FieldArray> additionLineItemFields;
    public SearchProductPage(Models.Claim.Product selProduct = null, bool IsAdditionalField = false,
                                List<ALNERIO.Achievo.Models.InvoiceSubsmissionRequestModel.FieldArray> AdditionLineItemFields = null)
    {
        InitializeComponent();
        // The optional product is passed only to the view model; the page itself keeps just the
        // two other arguments.
        ViewModel = new ViewModels.SearchProductPageViewModel(selProduct);
        isAdditionalField = IsAdditionalField;
        additionLineItemFields = AdditionLineItemFields;
        this.WhenActivated(disposable =>
        {
            this.OneWayBind(ViewModel, x => x.ProductsList, x => x.ProductList.ItemsSource);
            this.Bind(ViewModel, x => x.ProductSearchText, x => x.TxtSrchProducts.Text);
            this.Bind(ViewModel, x => x.ProductSearchPlaceholder, x => x.TxtSrchProducts.Placeholder);
            this.Bind(ViewModel, x => x.HeaderText, x => x.HeaderText.Text);

        });
    }

    private void TxtSrchProducts_TextChanged(object sender, TextChangedEventArgs e)
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            // Matching is a case-sensitive substring test on externalIdentifier, so typing "ab"
            // keeps "xab1" but drops "XAB1".
            var productList = ViewModel.MasterProductsList.Where(x => x.externalIdentifier.Contains(e.NewTextValue)).ToList();
            // A fresh collection is assigned on each keystroke, so filtering always starts from
            // the full master list rather than the previous result.
            ViewModel.ProductsList = new ObservableCollection<ALNERIO.Achievo.Models.Claim.Product>();
            foreach (var item in productList.ToList())
            {
                ViewModel.ProductsList.Add(item);
            }
        });
    }

    private async void ProductList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        Models.Claim.Product selectedProduct = e.SelectedItem as Models.Claim.Product;
        selectedProduct.IsSelected = true;
        // These static fields carry the selection out of the page and are all set before the page
        // is popped.
        AppConstants.InvoiceTransitData.isAdditionalLineItemField = isAdditionalField;
        // The stored list is a new empty one, not the list given to the constructor.
        additionLineItemFields = new List<ALNERIO.Achievo.Models.InvoiceSubsmissionRequestModel.FieldArray>();
        AppConstants.InvoiceTransitData.AdditionalFieldItems = additionLineItemFields;
        AppConstants.InvoiceTransitData.InvoiceClaimTransitData = selectedProduct;
        await  Navigation.PopAsync();
    }

    private async void Back_Clicked(object sender, EventArgs e)
    {
        await Navigation.PopAsync();
    }
}
