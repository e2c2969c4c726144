/*
 * Backs a set of cascading pickers: states lead to dealers, and products lead to profiles and then
 * thicknesses. Each loader awaits a call on App.dealerService, deserializes the JSON body only on
 * an OK status, and replaces its bound collection with a new instance only when the reply holds at
 * least one item. States and products load when the view model is built. The dealer, profile and
 * thickness loaders take the current selection as input, so a later list can only load once the
 * picker before it has a value.
 */
using static ALNERIO.Achievo.Models.Claim;
using System.Collections.ObjectModel;
using System.Net;
using System.Reactive;
using System.Reactive.Linq;
using ReactiveUI;
using Newtonsoft.Json;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.DependencyServices;

namespace ALNERIO.Achievo.ViewModels
{
    public class DealerSelectionViewModel : ReactiveObject
    {
        // The indexes start at -1 (nothing chosen): MAUI 10 keeps an index bound before the items
        // arrive and applies it without SelectedIndexChanged, so the next list would never load.
        private ObservableCollection<States> _stateData;
        /// <summary>
        /// The selected item and its index are kept as separate properties, so a view can bind
        /// either one.
        /// </summary>
        private States _selectedState;
        private int _selectedStateIndex = -1;

        /// <summary>
        /// Unlike States and Products, this collection stays null until GetDealersList first runs;
        /// Profiles and Thickness likewise stay null until their loaders succeed.
        /// </summary>
        private ObservableCollection<Dealers> _dealers;
        private Dealers _selecteddealers;
        private int _selecteddealerindex = -1;

        private ObservableCollection<Products> _products;
        private Products _selectedProduct;
        private int _selectedProductIndex = -1;

        /// <summary>
        /// Profiles and thicknesses reuse the Products model, and their descriptions are read
        /// through productDescription.
        /// </summary>
        private ObservableCollection<Products> _profiles;
        private Products _selectedProfile;
        private int _selectedProfileIndex = -1;

        private ObservableCollection<Products> _thickness;
        private Products _selectedThicknesss;
        private int _selectedThicknessIndex = -1;
        /*********Data Objects***********************************/
        public ObservableCollection<States> States
        {
            get => _stateData;
            // RaiseAndSetIfChanged notifies only when the reference changes, and the loaders
            // always assign a new collection rather than adding to the current one, so each reload
            // reaches the bindings.
            set => this.RaiseAndSetIfChanged(ref _stateData, value);
        }
        public States SelectedStateItem
        {
            get => _selectedState;
            set => this.RaiseAndSetIfChanged(ref _selectedState, value);
        }
        public int SelectedStateIndex
        {
            get => _selectedStateIndex;
            set => this.RaiseAndSetIfChanged(ref _selectedStateIndex, value);
        }
        public ObservableCollection<Dealers> Dealers
        {
            get => _dealers;
            set => this.RaiseAndSetIfChanged(ref _dealers, value);
        }
        public Dealers SelectedDealer
        {
            get => _selecteddealers;
            set => this.RaiseAndSetIfChanged(ref _selecteddealers, value);
        }
        public int SelectedDealerIndex
        {
            get => _selecteddealerindex;
            set => this.RaiseAndSetIfChanged(ref _selecteddealerindex, value);
        }

        public ObservableCollection<Products> Products
        {
            get => _products; set => this.RaiseAndSetIfChanged(ref _products, value);
        }

        public Products SelectedProduct
        {
            get => _selectedProduct;
            set => this.RaiseAndSetIfChanged(ref _selectedProduct, value);
        }
        public int SelectedProductIndex
        {
            get => _selectedProductIndex;
            set => this.RaiseAndSetIfChanged(ref _selectedProductIndex, value);
        }
        public ObservableCollection<Products> Profiles
        {
            get => _profiles; set => this.RaiseAndSetIfChanged(ref _profiles, value);
        }
        public Products SelectedProfile
        {
            get => _selectedProfile;
            set => this.RaiseAndSetIfChanged(ref _selectedProfile, value);
        }
        public int SelectedProfileIndex
        {
            get => _selectedProfileIndex;
            set => this.RaiseAndSetIfChanged(ref _selectedProfileIndex, value);
        }
        public ObservableCollection<Products> Thickness
        {
            get => _thickness; set => this.RaiseAndSetIfChanged(ref _thickness, value);
        }
        public Products SelectedThickness
        {
            get => _selectedThicknesss;
            set => this.RaiseAndSetIfChanged(ref _selectedThicknesss, value);
        }
        public int SelectedThicknessIndex
        {
            get => _selectedThicknessIndex;
            set => this.RaiseAndSetIfChanged(ref _selectedThicknessIndex, value);
        }
        /*********Data Objects***********************************/

        //Back Command 
        public ReactiveCommand<Unit, Unit> BackButtonCommand { get; set; }

        /// <summary>
        /// Empty collections are created first so bindings have a non-null list before any reply
        /// arrives.
        /// </summary>
        public DealerSelectionViewModel()
        {
            Products = new ObservableCollection<Products>();
            States = new ObservableCollection<States>();
            // Neither loader is awaited, so both requests run at the same time and the constructor
            // returns before either list is filled.
            GetStateList();
            GetProductDetails();

            // The observable that ExecuteBackCommand returns is discarded here, so the command
            // completes as soon as the pop has been queued.
            BackButtonCommand = ReactiveCommand.Create(() => { ExecuteBackCommand(); });
        }

        public async Task GetStateList()
        {
            ServiceResponse response = await App.dealerService.GetState();

            // On any other status, States keeps the empty collection from the constructor.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                StateList stateList = JsonConvert.DeserializeObject<StateList>(response.Content);
                // An empty reply also leaves the previous collection in place rather than clearing
                // it.
                if (stateList.States.Count > 0)
                {
                    States = new ObservableCollection<States>(stateList.States);
                }
            }
        }
        public async Task GetProductDetails()
        {
            ServiceResponse response = await App.dealerService.GetProducts();

            if (response.StatusCode == HttpStatusCode.OK)
            {
                ProductList dealerlist = JsonConvert.DeserializeObject<ProductList>(response.Content);
                if (dealerlist.productDetails.Count > 0)
                {
                    Products = new ObservableCollection<Products>(dealerlist.productDetails);
                }
            }
        }

        public async Task GetDealersList(string state)
        {
            // Dealers is reset before the request, so the previous state's dealers disappear at
            // once and stay cleared if the reply is not OK.
            Dealers = new ObservableCollection<Dealers>();
            ServiceResponse response = await App.dealerService.GetDealerList(state);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                DealerList dealerlist = JsonConvert.DeserializeObject<DealerList>(response.Content);
                if (dealerlist.dealers.Count > 0)
                {
                    Dealers = new ObservableCollection<Dealers>(dealerlist.dealers);
                }
                else
                {
                    // The toast appears only for an OK reply with zero dealers; a failed status
                    // shows nothing.
                    DependencyService.Get<IToast>().ShowToastMsg("No Dealers Available for selected State");
                }
            }
        }
        /// <summary>
        /// Profiles is not reset first, so a non-OK or empty reply for a new product leaves the
        /// previous product's profiles bound.
        /// </summary>
        public async Task GetProfileList(string product)
        {

            ServiceResponse response = await App.dealerService.GetProfileList(product);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                ProductList profilelist = JsonConvert.DeserializeObject<ProductList>(response.Content);
                if (profilelist.productDetails.Count > 0)
                {
                    Profiles = new ObservableCollection<Products>(profilelist.productDetails);
                }
            }
        }
        public async Task GetThicknessDetails()
        {

            // Both SelectedProduct and SelectedProfile must be set before this runs, because their
            // productDescription values are read without a null check, and a null selection throws
            // here.
            ServiceResponse response = await App.dealerService.GetThicknessList(SelectedProduct.productDescription, SelectedProfile.productDescription);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                ProductList dealerlist = JsonConvert.DeserializeObject<ProductList>(response.Content);
                if (dealerlist.productDetails.Count > 0)
                {
                    Thickness = new ObservableCollection<Products>(dealerlist.productDetails);
                }
            }
        }

        /// <summary>
        /// The pop is posted to the main thread and not awaited, so the Unit value is returned
        /// before navigation actually finishes.
        /// </summary>
        private IObservable<Unit> ExecuteBackCommand()
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await Application.Current.MainPage.Navigation.PopAsync();
            });
            return Observable.Return(Unit.Default);
        }
    }
}
