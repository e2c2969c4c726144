/*
 * Backs a product search page: construction first loads translated placeholder and header text
 * from the language JSON held in app constants, then fetches product master data from the claim
 * service on the main thread and publishes it as the product list. If the response is recognised
 * as offline data, a toast is shown and the page navigates back instead. The back command pops the
 * navigation stack, and exceptions it throws are sent to Sentry.
 */
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.DependencyServices;
using ALNERIO.Achievo.Models;
using static ALNERIO.Achievo.Models.Claim;
using ALNERIO.Achievo.Service.Services.Networking;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Newtonsoft.Json;
using ReactiveUI;
using Sentry;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace ALNERIO.Achievo.ViewModels
{
    public class SearchProductPageViewModel : ReactiveObject
    {
        private string _ProductSearchText;
        private string _ProductSearchPlaceholder;
        private string _HeaderText;
        public ObservableCollection<Product> _ProductsList;
        public ObservableCollection<Product> _MasterProductsList;

        public ReactiveCommand<Unit, Unit> BackButtonCommand { get; set; }
        public ReactiveCommand<Unit, Unit> SearchCommand { get; set; }

        public string ProductSearchText
        {
            get => _ProductSearchText;
            set => this.RaiseAndSetIfChanged(ref _ProductSearchText, value);
        }

        public string ProductSearchPlaceholder
        {
            get => _ProductSearchPlaceholder;
            set => this.RaiseAndSetIfChanged(ref _ProductSearchPlaceholder, value);
        }

        public string HeaderText
        {
            get => _HeaderText;
            set => this.RaiseAndSetIfChanged(ref _HeaderText, value);
        }

        public ObservableCollection<Product> ProductsList
        {
            get => _ProductsList;
            set => this.RaiseAndSetIfChanged(ref _ProductsList, value);
        }
        public ObservableCollection<Product> MasterProductsList
        {
            get => _MasterProductsList;
            set => this.RaiseAndSetIfChanged(ref _MasterProductsList, value);
        }

        public SearchProductPageViewModel(Product product = null)
        {
            getLanguage();
            BackButtonCommand = ReactiveCommand.Create(() => { ExecuteBackCommand(); });
            BackButtonCommand.ThrownExceptions.Subscribe(ex => { SentrySdk.CaptureException(ex); });
            // Both properties share one empty collection, so bindings see a non-null list before
            // the fetch finishes.
            ProductsList = MasterProductsList = new ObservableCollection<Product>();
            Device.InvokeOnMainThreadAsync(async () =>
            {
                var productsDataResp = await App.claimService.GetClaimProductMasterData(AppConstants.Settings.InvoiceClaimProductMasterID, AppConstants.Settings.InvoiceClaimConfig);
                // The offline check runs before the status check, and its early return leaves both
                // lists empty.
                if (NetworkConnector.CheckForOfflineData(productsDataResp.Content))
                {
                    DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.NoOffLineCachedCoupon);
                    NetworkConnector.NavigateToPreviousPage();
                    return;
                }
                if (productsDataResp.StatusCode == HttpStatusCode.OK)
                {
                    // Only an OK response replaces the lists; any other status keeps the empty
                    // collection from construction.
                    MasterProductsList = JsonConvert.DeserializeObject<ObservableCollection<Product>>(productsDataResp.Content);
                    if (product != null)
                        MasterProductsList.Where(c => c.id == product.id).Select(p => p.IsSelected = true).ToList();
                    // Both properties again point to the same instance, so selection changes show
                    // in either one.
                    ProductsList = MasterProductsList;
                }
            }).ContinueWith(t => SentrySdk.CaptureException(t.Exception), TaskContinuationOptions.OnlyOnFaulted);
        }
        /// <summary>
        /// Has no await, so it runs to completion inside the constructor before the fetch starts;
        /// it sets the shared SelectedCultureTrans that the offline toast reads. The culture match
        /// ignores case, so "en-US" matches "en-us".
        /// </summary>
        private async void getLanguage()
        {
            try
            {
                AppConstants.ApiUrl.MultiLanguage = JsonConvert.DeserializeObject<List<Language>>(AppConstants.ApiUrl.ApiLanguageJson);
                var res = AppConstants.ApiUrl.MultiLanguage;

                if (!string.IsNullOrEmpty(ALNERIO.Achievo.Models.Global.userdata.culture))
                {
                    AppConstants.ApiUrl.SelectedCultureTrans = res.ToList().Where(x => x.CultureName.ToLower() == ALNERIO.Achievo.Models.Global.userdata.culture.ToLower()).FirstOrDefault();
                    // When no language matches, the placeholder and header stay unset.
                    if (AppConstants.ApiUrl.SelectedCultureTrans != null)
                    {
                        ProductSearchPlaceholder = AppConstants.ApiUrl.SelectedCultureTrans.SearchProductPlaceHolder;
                        HeaderText = AppConstants.ApiUrl.SelectedCultureTrans.NewItemHeaderTrans;
                    }
                }
                else
                {
                    Console.WriteLine("failed language");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }

        }

        /// <summary>
        /// The pop is only queued on the main thread, so the command finishes before navigation
        /// happens; the returned observable is discarded by ReactiveCommand.Create.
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
