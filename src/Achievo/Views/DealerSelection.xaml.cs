/*
 * Page where the user picks a state, dealer, product, profile and thickness before moving on to
 * coupon scanning. The constructor hides the dealer list, applies translated labels, creates the
 * view model and binds each picker's items and selection to it while the page is active. Picker
 * handlers cascade: a state loads its dealers, a product loads its profiles, and a product plus
 * profile loads thicknesses. Dealers can also be chosen through a search box that filters a
 * collection view fed by the same Dealers collection as the dealer picker. Submit checks every
 * choice in a fixed order and only then pushes ScanCouponPage.
 */
using static ALNERIO.Achievo.Models.Claim;
using ReactiveUI;
using ALNERIO.Achievo.ViewModels;
using System.Linq;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.Models;
using Application = Microsoft.Maui.Controls.Application;
using Acr.UserDialogs;
using System.Reactive.Disposables;
using Newtonsoft.Json;

namespace ALNERIO.Achievo.Views;

public partial class DealerSelection : ReactiveUI.Maui.ReactiveContentPage<DealerSelectionViewModel>
{

    public DealerSelection()
    {
        InitializeComponent();
        // The dealer list stays hidden until a state has been chosen and its dealers have loaded.
        dealerlist.IsVisible = dealerlistframe.IsVisible = false;
        // Translations only write to named controls, so they can be applied before the view model
        // exists.
        getLanguage();
        ViewModel = new DealerSelectionViewModel();
        // Bindings are created on activation and disposed on deactivation, so they do not outlive
        // the page's visible lifetime.
        this.WhenActivated(disposable =>
        {
            this.OneWayBind(ViewModel, x => x.BackButtonCommand, x => x.btnBack.Command).DisposeWith(disposable);
            this.OneWayBind(ViewModel, x => x.States, x => x.StateList.ItemsSource).DisposeWith(disposable);
           
            this.Bind(ViewModel, x => x.SelectedStateIndex, x => x.StateList.SelectedIndex).DisposeWith(disposable);

            this.Bind(ViewModel, x => x.SelectedStateItem, x => x.StateList.SelectedItem).DisposeWith(disposable);
            this.OneWayBind(ViewModel, x => x.Products, x => x.Products.ItemsSource).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.SelectedProduct, x => x.Products.SelectedItem).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.SelectedProductIndex, x => x.Products.SelectedIndex).DisposeWith(disposable);

            this.OneWayBind(ViewModel, x => x.Dealers, x => x.Dealers.ItemsSource).DisposeWith(disposable);
            // Dealers feeds both the picker and the search list; when a new collection is
            // assigned, the binding replaces any filtered list the search handler set on
            // dealerlist.
            this.OneWayBind(ViewModel, x => x.Dealers, x => x.dealerlist.ItemsSource).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.SelectedDealer, x => x.Dealers.SelectedItem).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.SelectedDealerIndex, x => x.Dealers.SelectedIndex).DisposeWith(disposable);

            this.OneWayBind(ViewModel, x => x.Profiles, x => x.profile.ItemsSource).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.SelectedProfile, x => x.profile.SelectedItem).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.SelectedProfileIndex, x => x.profile.SelectedIndex).DisposeWith(disposable);

            this.OneWayBind(ViewModel, x => x.Thickness, x => x.thickness.ItemsSource).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.SelectedThickness, x => x.thickness.SelectedItem).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.SelectedThicknessIndex, x => x.thickness.SelectedIndex).DisposeWith(disposable);
        });
    }



	private async void getLanguage()
	{
		try
		{
			// The language JSON is parsed again on every page construction; any exception is only
			// written to the console, so the page still opens with its XAML texts.
			AppConstants.ApiUrl.MultiLanguage = JsonConvert.DeserializeObject<List<Models.Language>>(AppConstants.ApiUrl.ApiLanguageJson);
			List<Models.Language> cl = AppConstants.ApiUrl.MultiLanguage;
            if (!string.IsNullOrEmpty(Models.Global.userdata.culture))
            {
				// The culture match ignores case, so a user culture of "EN-us" selects an entry
				// named "en-US"; with no match the labels keep their XAML defaults.
				AppConstants.ApiUrl.SelectedCultureTrans = cl.ToList().Where(x => x.CultureName.ToLower() == Models.Global.userdata.culture.ToLower()).FirstOrDefault();

				if (AppConstants.ApiUrl.SelectedCultureTrans != null)
				{
					PageTitle.Text = AppConstants.ApiUrl.SelectedCultureTrans.ChooseDealerandProduct;
					StateTrans.Text = AppConstants.ApiUrl.SelectedCultureTrans.State;
					DealerTrans.Text = AppConstants.ApiUrl.SelectedCultureTrans.Dealer;
					ProductTrans.Text = AppConstants.ApiUrl.SelectedCultureTrans.Product;
					ProfileTrans.Text = AppConstants.ApiUrl.SelectedCultureTrans.Profile;
					ThicknessTrans.Text = AppConstants.ApiUrl.SelectedCultureTrans.Thickness;
					StateList.Title = AppConstants.ApiUrl.SelectedCultureTrans.SelectState;
					Dealers.Title = AppConstants.ApiUrl.SelectedCultureTrans.SelectDealer;
					profile.Title = AppConstants.ApiUrl.SelectedCultureTrans.SelectProfile;
					thickness.Title= AppConstants.ApiUrl.SelectedCultureTrans.SelectThickness;
					ContinueText.Text = AppConstants.ApiUrl.SelectedCultureTrans.btnOrgSubmitTrans;
					Products.Title = AppConstants.ApiUrl.SelectedCultureTrans.SelectProduct;


				}
			}
            else
            {
				Console.WriteLine("failed language");
            }
		}
		catch(Exception e)
		{
			Console.WriteLine(e);
		}


	}

	/// <summary>
	/// Changing the state clears the search text and the chosen dealer, so a dealer from the
	/// previous state cannot carry over.
	/// </summary>
	private async void StateList_SelectedIndexChanged(object sender, EventArgs e)
    {
        var selected = (sender as Picker).SelectedItem as States;
        dealersearch.Text = string.Empty;
        ViewModel.SelectedDealer = null;
        if (selected != null)
        {
           await ViewModel.GetDealersList(selected.name);
            // The list is shown only when the chosen state returned at least one dealer.
            dealerlist.IsVisible = dealerlistframe.IsVisible = (ViewModel.Dealers != null && ViewModel.Dealers.Count > 0) ? true : false;
        } else
        {
            dealerlist.IsVisible = dealerlistframe.IsVisible = false;

        }

    }

    /// <summary>
    /// Checks run in the order state, dealer, product, profile, thickness; only the first missing
    /// one is reported, and nothing is navigated to until all five are set.
    /// </summary>
    private async void Submit_Clicked(object sender, EventArgs e)
    {
        if (ViewModel.SelectedStateItem == null)
        {
            UserDialogs.Instance.Alert("State is mandatory");
          
        }
        else if (ViewModel.SelectedDealer == null)
        {
            UserDialogs.Instance.Alert("Dealer is mandatory");

        }

        else if (ViewModel.SelectedProduct == null)
        {
          
            UserDialogs.Instance.Alert("Product is mandatory");

        }
        else if (ViewModel.SelectedProfile == null)
        {
         
            UserDialogs.Instance.Alert("Profile is mandatory");
           

        }
        else if (ViewModel.SelectedThickness == null)
        {
           
            UserDialogs.Instance.Alert("Thickness is mandatory");


        }
        else
        {
            // The descriptions are joined with single spaces, e.g. product "Sheet", profile "Tile"
            // and thickness "Thin" give "Sheet Tile Thin".
            string productCombination = string.Format("{0} {1} {2}", ViewModel.SelectedProduct.productDescription, ViewModel.SelectedProfile.productDescription, ViewModel.SelectedThickness.productDescription);
            await Navigation.PushAsync(new ScanCouponPage(ViewModel.SelectedDealer, productCombination, ViewModel.SelectedProduct,ViewModel.SelectedThickness));
            Console.WriteLine("Your selected dealer is: " + JsonConvert.SerializeObject(ViewModel.SelectedDealer.dealerName));
        }
       
    }

    /// <summary>
    /// Profiles are looked up by the chosen product's description; clearing the product leaves the
    /// profile list as it was.
    /// </summary>
    private void ProductsSelection_SelectedIndexChanged(object sender, EventArgs e)
    {
        var selected = (sender as Picker).SelectedItem as Products;
        if (selected != null)
        {
            ViewModel.GetProfileList(selected.productDescription);
        }
    }


    private void profile_SelectedIndexChanged(object sender, EventArgs e)
    {
        var selected = (sender as Picker).SelectedItem as Products;
        // Thicknesses depend on both product and profile, so they are requested only once both are
        // set.
        if (ViewModel.SelectedProduct != null && ViewModel.SelectedProfile != null)
        {
            ViewModel.GetThicknessDetails();
        } 
    }



    /// <summary>
    /// Typing before a state is chosen clears the box and shows an alert, since there are no
    /// dealers to search yet.
    /// </summary>
    private void dealersearch_TextChanged(object sender, TextChangedEventArgs e)
    {
        if (ViewModel.SelectedStateItem == null)
        {
            dealersearch.Text = string.Empty;
            UserDialogs.Instance.Alert("Select the State");
            return;
        }
        Entry entry = sender as Entry;
        if (entry != null)
        {
            if (!string.IsNullOrEmpty(entry.Text))
            {

                if (!String.IsNullOrEmpty(e.NewTextValue))
                {
                    var updatedsearch = e.NewTextValue;
                    // Case-insensitive substring match, so "tab" matches "Tab Steel"; a new list
                    // is built, so ViewModel.Dealers itself is not narrowed.
                    dealerlist.ItemsSource = ViewModel.Dealers.Where(d => d.dealerName.ToLower().Contains(updatedsearch.ToLower())).ToList();
                }
                else
                {
                    dealerlist.ItemsSource = ViewModel.Dealers;
                }

            }
            else
            {
                // An emptied box drops the chosen dealer and shows the full list again, with no
                // row selected.
                ViewModel.SelectedDealer = null;
                if (ViewModel.Dealers != null && ViewModel.Dealers.Count > 0)
                {


                    dealerlist.ItemsSource = ViewModel.Dealers;
                    dealerlist.SelectedItem = null;
                    dealerlist.IsVisible = dealerlistframe.IsVisible = true;
                }


            }
        } else
        {
            dealerlist.ItemsSource = ViewModel.Dealers;
        }
    }

    /// <summary>
    /// Choosing a row writes the dealer name into the search box, which fires the text handler and
    /// narrows the list to that name; the list is then hidden and the dealer kept in the view
    /// model.
    /// </summary>
    private void dealerlist_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        var dealer = sender as CollectionView;
        // Clearing the selection, as the text handler does, fires this handler again with no item,
        // which this check ignores.
        if (dealer != null && dealer.SelectedItem != null)
        {
            var item = (dealer.SelectedItem as Dealers);
            dealersearch.Text = item.dealerName;
            ViewModel.SelectedDealer = item;
            dealerlist.IsVisible = dealerlistframe.IsVisible = false;
        }
    }
}
