/*
 * Loads a product list from the claim service when the view model is built. The full list is kept
 * in Products, and FilteredProducts holds a copy that FilterProducts rebuilds from a search query.
 * Loading starts in the constructor but is not awaited, so both lists are empty until the response
 * arrives. The back command pops the current page on the main thread, and any exception from it is
 * sent to Sentry.
 */
using System.Collections.ObjectModel;
using System.Reactive.Linq;
using System.Reactive;
using Newtonsoft.Json;
using ReactiveUI;
using System.Net.Http.Headers;
using ALNERIO.Achievo.Service;
using ALNERIO.Achievo.Service.Services;
using ALNERIO.Achievo.Views;
using static ALNERIO.Achievo.Models.Claim;

namespace ALNERIO.Achievo.ViewModels
{
	public class AddNewProductPageViewModel : ReactiveObject
	{
		private ObservableCollection<Products> _products;
		/// <summary>
		/// FilteredProducts is always replaced with a new collection rather than edited in place,
		/// so its setter raises the change notification that bound views rely on.
		/// </summary>
		private ObservableCollection<Products> _filteredProducts;
		private Products _selectedProduct;

		public ObservableCollection<Products> Products { get => _products; set { this.RaiseAndSetIfChanged(ref _products, value, nameof(Products)); } }
		public ObservableCollection<Products> FilteredProducts { get => _filteredProducts; set { this.RaiseAndSetIfChanged(ref _filteredProducts, value, nameof(FilteredProducts)); } }
        
        public Products SelectedProduct { get => _selectedProduct; set { this.RaiseAndSetIfChanged(ref _selectedProduct, value, nameof(SelectedProduct)); } }
		public Dealers SelectedDealer { get; set; }

        public ReactiveCommand<Unit, Unit> BackButtonCommand { get; set; }
        public ReactiveCommand<Unit, Unit> EnableAddbuttonCommand { get; set; }
        public ReactiveCommand<Unit, Unit> AddProductCommand { get; set; }
		public AddNewProductPageViewModel(Dealers selectedDealer)
		{
			SelectedDealer = selectedDealer;
			Products = new ObservableCollection<Products>();
			FilteredProducts = new ObservableCollection<Products>();
			// The task is not awaited, so the constructor returns before any products exist;
			// Products fills later and FilteredProducts is replaced once loading ends.
			LoadProducts().ConfigureAwait(false);
            BackButtonCommand = ReactiveCommand.Create(() => { ExecuteBackCommand(); });
            // A subscriber on ThrownExceptions keeps command failures away from ReactiveUI's
            // default exception handler.
            BackButtonCommand.ThrownExceptions.Subscribe(ex => { Sentry.SentrySdk.CaptureException(ex); });
        }
		private async Task LoadProducts()
        {
            try
            {
                ClaimService claimService = new ClaimService();

                var response = await claimService.FetchProductDescriptions();
                // Products are parsed only when content is present and the status is 200; any
                // other response leaves both lists empty with no message.
                if (response.Content != null)
                {
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
					{
						var responseContent = JsonConvert.DeserializeObject<ProductResponse>(response.Content);
						foreach (Products product in responseContent.ProductDetails)
						{
							Products.Add(product);
						}
                        // The copy is taken only after every item has been added, so the first
                        // filtered view shows the full list.
                        FilteredProducts = new ObservableCollection<Products>(Products);
					}
                }
            }
            catch (Exception ex)
            {
				// A network or JSON failure is only logged, and any products added before the
				// failure stay in Products.
				Console.WriteLine($"Error: An error occurred while loading products: {ex.Message}");
			}
		}
        public void FilterProducts(string query)
		{
			// An empty or whitespace-only query resets the view to a fresh copy of the full list.
			if (string.IsNullOrWhiteSpace(query))
			{
				FilteredProducts = new ObservableCollection<Products>(Products);
				return;
			}

			// Both sides are lower-cased, so the substring match ignores case; for example, the
			// query "bolt" matches "Hex Bolt M8".
			var lowerCaseQuery = query.ToLower();
			var filtered = Products.Where(p => p.productDescription.ToLower().Contains(lowerCaseQuery)).ToList();

			FilteredProducts = new ObservableCollection<Products>(filtered);
		}

		public IObservable<Unit> ExecuteAutoSuggesstion()
		{
			return Observable.Return(Unit.Default);
		}

		private IObservable<Unit> ExecuteBackCommand()
		{
            // The pop is queued on the main thread, so this method returns before navigation
            // finishes.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                
				  await Application.Current.MainPage.Navigation.PopAsync();
              
            });
            return Observable.Return(Unit.Default);
        }
	}
}
