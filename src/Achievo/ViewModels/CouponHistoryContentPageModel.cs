/*
 * Backs a coupon claim history screen. The constructor wires the back and scan commands and sends
 * their exceptions to Sentry. It fills a three-year dropdown, starts loading the bar chart for the
 * current year, and queues a fetch of the first 50 history items, which GetDataByDate groups by
 * day and counts. The chart and the list arrive later through main-thread callbacks, so bound
 * properties change after construction returns. Scan and add-invoice navigation first check
 * connectivity or an Akavache cache entry before pushing a page.
 */
using Microcharts;
using SkiaSharp;
using static System.Net.WebRequestMethods;
using System.Reactive;
using System.Reactive.Linq;
using ReactiveUI;
using static ALNERIO.Achievo.Models.Claim;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.Service.Services;
using Newtonsoft.Json;
using System.Net;
using System.Runtime.CompilerServices;
using static ALNERIO.Achievo.Models.chartResponse;
using ALNERIO.Achievo.Views;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.Service.Services.Networking;
using ALNERIO.Achievo.DependencyServices;
using Akavache;
using System;
using Sentry;

namespace ALNERIO.Achievo.ViewModels
{
    public class CouponHistoryContentPageModel : ReactiveUI.ReactiveObject
    {
        public CouponHistoryContentPageModel()
        {
            BackButtonCommand = ReactiveUI.ReactiveCommand.Create(() =>
            {
                ExecuteBackCommand();
            });
            ScanCouponCommand = ReactiveUI.ReactiveCommand.Create(() =>
            {
                ExecuteScanCouponCommand();
            });

            // Subscribing to ThrownExceptions keeps command failures from reaching ReactiveUI's
            // default exception handler; they are captured in Sentry instead.
            BackButtonCommand.ThrownExceptions.Subscribe(ex =>
            {
                Sentry.SentrySdk.CaptureException(ex);
            });

            ScanCouponCommand.ThrownExceptions.Subscribe(ex =>
            {
                Sentry.SentrySdk.CaptureException(ex);
            });

            // The selected item and the watermark both start as the current four-digit year,
            // matching the last dropdown entry.
            ComboBoxSelectedItem = DateTime.Now.ToString("yyyy");
            ComboBoxWaterMark = DateTime.Now.ToString("yyyy");
            DropDownYear = new List<string>();
            // The dropdown is ordered oldest first: two years ago, last year, then the current
            // year.
            DropDownYear.Add((DateTime.Now.AddYears(-2)).ToString("yyyy"));
            DropDownYear.Add((DateTime.Now.AddYears(-1)).ToString("yyyy"));
            DropDownYear.Add((DateTime.Now).ToString("yyyy"));
            // With no argument the graph uses the current year; the call only queues work on the
            // main thread and returns at once.
            GetCouponBarGraph();
            TotalCoupon = 0;
            // Replaces the shared filter object in AppConstants.Settings, so the queued fetch
            // below sets paging on this new instance and any earlier filter values are dropped.
            AppConstants.Settings.SearchFilter = new CouponClaimHistoryFilterSettings();
            ListOfCoupon = new List<claimcouponlist>();
            // The history fetch runs later on the main thread. A null response ends silently, and
            // any exception is only written to the console, leaving ListOfCoupon empty and
            // NoRecordMessage at its default false.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    AppConstants.Settings.SearchFilter.itemsPerPage = 50;
                    AppConstants.Settings.SearchFilter.pageNumber = 1;
                    var couponHistoryDetailsResponse = await App.claimService.GetCouponClaimHistory(AppConstants.Settings.SearchFilter);
                    if (couponHistoryDetailsResponse == null)
                    {
                        return;
                    }
                    // When NetworkConnector reports the content as offline data, the user gets a
                    // toast and is sent back instead of seeing an empty list.
                    if (NetworkConnector.CheckForOfflineData(couponHistoryDetailsResponse.Content))
                    {
                        DependencyService.Get<IToast>().ShowToastMsg("The requested page has no offline cached to show in offline mode!");
                        NetworkConnector.NavigateToPreviousPage();
                        return;
                    }
                    var couponHistoryFilteredResponse = JsonConvert.DeserializeObject<ClaimCouponHistoryList>(couponHistoryDetailsResponse.Content);
                    // Deserialization can yield null, or an object with null items; GetDataByDate
                    // accepts null and sets ListOfCoupon to null in that case.
                    GetDataByDate(couponHistoryFilteredResponse?.items);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            });
        }
        private int totalCoupon;
        /// <summary>
        /// Plain auto-properties with no change notification; they are only read when
        /// ScanCouponPage is constructed.
        /// </summary>
        public Dealers SelectedDealer { get; set; }
        public Products SelectedProduct { get; set; }
        public int TotalCoupon
        {
            get { return totalCoupon; }
            set { this.RaiseAndSetIfChanged(ref totalCoupon, value); }
        }
        private List<claimcouponlist> lstCoupon;
        public List<claimcouponlist> ListOfCoupon
        {
            get { return lstCoupon; }
            set { this.RaiseAndSetIfChanged(ref lstCoupon, value); }
        }
        private string comboBoxWaterMark;
        public string ComboBoxWaterMark
        {
            get { return comboBoxWaterMark; }
            set { this.RaiseAndSetIfChanged(ref comboBoxWaterMark, value); }
        }
        /// <summary>
        /// Typed as object for the bound selection; it is set to a year string here and is not read
        /// elsewhere in this class.
        /// </summary>
        private object comboBoxSelectedItem;
        public object ComboBoxSelectedItem
        {
            get { return comboBoxSelectedItem; }
            set { this.RaiseAndSetIfChanged(ref comboBoxSelectedItem, value); }
        }
        private List<string> dropDownYear;
        public List<string> DropDownYear
        {
            get { return dropDownYear; }
            set { this.RaiseAndSetIfChanged(ref dropDownYear, value); }
        }
        private string _year;
        public string year
        {
            get { return _year; }
            set { this.RaiseAndSetIfChanged(ref _year, value); }
        }
        private bool noRecordMessage;
        public bool NoRecordMessage
        {
            get { return noRecordMessage; }
            set { this.RaiseAndSetIfChanged(ref noRecordMessage, value); }
        }
        private BarChart barChart;
        public BarChart BarChartValue
        {
            get { return barChart; }
            set { this.RaiseAndSetIfChanged(ref barChart, value); }
        }

        /// <summary>
        /// create command 
        /// </summary>
        public ReactiveUI.ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> BackButtonCommand
        {
            get;
            set;
        }
        /// <summary>
        /// create command 
        /// </summary>
        public ReactiveUI.ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> ScanCouponCommand { get; internal set; }

        /// <summary>
        /// Execute the navigate command.
        /// </summary>
        public IObservable<Unit> ExecuteNavigateCommand()
        {
            // Returns an already-completed observable while the navigation runs later. A missing
            // InvoiceClaimConfig blocks navigation entirely. Online, AddInvoicePage is pushed
            // straight away. Offline, it is pushed only when the "AddInvoicePageVisited" Akavache
            // entry can be read, since a failed lookup throws into the catch and shows a toast.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                if (string.IsNullOrEmpty(AppConstants.Settings.InvoiceClaimConfig))
                {
                    DependencyService.Get<IToast>().ShowToastMsg("Claim Submission not configured!");
                    return;
                }
                if (AppConstants.NetworkStatus == Microsoft.Maui.Networking.NetworkAccess.Internet)
                {
                    IsNavigatedDirectlyToAddInvoicePage.isNavigatedDirectly = false;
                    Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.PushAsync(new AddInvoicePage(null, ""));
                    return;
                }
                try
                {
                    await Akavache.BlobCache.UserAccount.GetObject<string>("AddInvoicePageVisited");
                    IsNavigatedDirectlyToAddInvoicePage.isNavigatedDirectly = false;
                    Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.PushAsync(new AddInvoicePage(null, ""));
                }
                catch (Exception)
                {
                    DependencyService.Get<IToast>().ShowToastMsg("No Cached Data to show in offline mode, when there is no internet!");
                }
            });
            return Observable.Return(Unit.Default);
        }

        /// <summary>
        /// Execute the back command.
        /// </summary>
        private IObservable<Unit> ExecuteBackCommand()
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                // Replaces the whole MainPage with a new NavigationPage rooted at HomePage, so the
                // current navigation stack is discarded rather than popped.
                Microsoft.Maui.Controls.Application.Current.MainPage = new NavigationPage(new HomePage(false, false, true, true));
            });
            return Observable.Return(Unit.Default);
        }

        /// <summary>
        /// Execute the scan coupon command.
        /// </summary>
        public IObservable<Unit> ExecuteScanCouponCommand()
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                // True when online, or when offline but a "SubmitClaimResponse" entry is cached;
                // otherwise only a toast is shown.
                var isOfflineDataAvailabe = await isOfflineDataAvailableAsync("SubmitClaimResponse");
                if (isOfflineDataAvailabe)
                {
                    // Camera permission is checked first and requested at most once; if it is
                    // still not granted, a toast is shown and the scan page is never pushed.
                    var status = await Permissions.CheckStatusAsync<Permissions.Camera>();
                    if (status != PermissionStatus.Granted)
                    {
                        status = await Permissions.RequestAsync<Permissions.Camera>();
                        if (status != PermissionStatus.Granted)
                        {
                            DependencyService.Get<IToast>().ShowToastMsg("Unable to take picture.");
                            return;
                        }
                    }
                    Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.PushAsync(new ScanCouponPage(SelectedDealer, String.Empty, SelectedProduct));
                }
                else
                {
                    DependencyService.Get<IToast>().ShowToastMsg("Please check Internet and Try Again");
                }
            });
            return Observable.Return(Unit.Default);
        }

        /// <summary>
        /// Returns true when online without touching the cache. Offline, it returns true only if
        /// the key can be read; any exception from the lookup, including a missing key, yields
        /// false.
        /// </summary>
        private async Task<bool> isOfflineDataAvailableAsync(string objectKey)
        {
            try
            {
                if (AppConstants.NetworkStatus == Microsoft.Maui.Networking.NetworkAccess.Internet)
                {
                    return true;
                }
                await Akavache.BlobCache.UserAccount.GetObject<string>(objectKey);
                return true;
            }
            catch(Exception)
            {
                // no data available currently, return false
                return false;
            }          
            
        }

        /// <summary>
        /// Selected Language Command
        /// </summary>
        public async void SelectedLanguageCommand(string selectedItem)
        {
            // Despite the name, the argument is treated as a year and the chart is rebuilt for it.
            // The try only covers queuing the work, because errors inside the fetch are caught in
            // GetCouponBarGraph itself.
            try
            {
                GetCouponBarGraph(selectedItem);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        //Non MVVM Method  -->

        /// <summary>
        /// Fetch Coupon Graph data on year wise
        /// </summary>
        public void GetCouponBarGraph(string year = "")
        {
            // An empty year falls back to the current year. Only a non-null response with status
            // OK rebuilds the chart; any other outcome leaves BarChartValue as it was.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    if (string.IsNullOrEmpty(year))
                    {
                        year = DateTime.Now.ToString("yyyy");
                    }
                    var couponGraphResponse = await App.claimService.GetCouponGraph(year);
                    if (couponGraphResponse != null && couponGraphResponse.StatusCode == HttpStatusCode.OK)
                    {
                        var couponGraphFilteredResponse = JsonConvert.DeserializeObject<List<Root>>(couponGraphResponse.Content);
                        List<global::Microcharts.ChartEntry> _chartEntries = new();
                        // The abbreviated month name comes from the current culture and is
                        // lowercased. An entry is highlighted in #F3A087 when its lowercased month
                        // label starts with that text, and every other bar is drawn in #636363.
                        string currentMonth = DateTime.Now.ToString("MMM").ToLower();
                        foreach (var couponGraph in couponGraphFilteredResponse.ToList())
                        {
                            // The entry value is the raw claimedCount, so bar heights use exact
                            // counts and only the label is shortened.
                            var entryValue = new global::Microcharts.ChartEntry(couponGraph.claimedCount)
                            {
                                // ValueLabel shortens counts by digit count and truncates rather
                                // than rounds. Four digits keep the first digit plus "K" (4567
                                // becomes "4K") and five keep two (12345 becomes "12K"). Six
                                // digits keep one digit plus "L" (123456 becomes "1L") and seven
                                // keep two (1234567 becomes "12L"). Any other length is shown in
                                // full.
                                Label = couponGraph.month,
                                ValueLabel = couponGraph.claimedCount.ToString().Length == 4 ? couponGraph.claimedCount.ToString().Substring(0, 1) + "K" :
                                couponGraph.claimedCount.ToString().Length == 5 ? couponGraph.claimedCount.ToString().Substring(0, 2) + "K" :
                                couponGraph.claimedCount.ToString().Length == 6 ? couponGraph.claimedCount.ToString().Substring(0, 1) + "L" :
                                couponGraph.claimedCount.ToString().Length == 7 ? couponGraph.claimedCount.ToString().Substring(0, 2) + "L" :
                                couponGraph.claimedCount.ToString(),
                                Color = couponGraph.month.ToLower().IndexOf(currentMonth) == 0 ? SKColor.Parse("#F3A087") : SKColor.Parse("#636363"),
                            };
                            _chartEntries.Add(entryValue);
                        }
                        BarChart barChartTemp = new()
                        {
                            Entries = _chartEntries,
                            BackgroundColor = SKColor.Parse("#FDE9D1"),
                            ValueLabelOrientation = Orientation.Horizontal,
                            LabelOrientation = Orientation.Horizontal,
                            LabelTextSize = 30,
                            LabelColor = SKColor.Parse("#636363"),
                        };
                        // Assigning through the property raises a change notification, so the
                        // bound chart view redraws with the new entries.
                        BarChartValue = barChartTemp;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            });
        }
        /// <summary>
        /// Models to get data to XAML
        /// </summary>
        public List<claimcouponlist> GetDataByDate(List<CouponClaimHistory> items)
        {
            try
            {
                // Items whose status is exactly "used", ignoring case, get their errorReason
                // replaced with a success message; this mutates the caller's item objects in
                // place.
                items?.Where(x => x.status.ToLower() == ("used")).ToList().ForEach(x => x.errorReason = "Coupon claim successful. Points will reflect in the account shortly.");
                // Groups by claimedDate formatted as "dd MMM", so items dated the same day and
                // month fall into one group whatever their year. GroupBy keeps groups in order of
                // first appearance.
                ListOfCoupon = items != null ? items.GroupBy(x => x.claimedDate.ToString("dd MMM"))
                    .Select(x => new claimcouponlist(x.Key, x.ToList())).ToList() : null;
                // The total counts statuses containing "used" plus those containing "success". For
                // example, 3 used, 2 success and 1 failed give TotalCoupon 5.
                int usedUserCount = items != null ? items.Where(u => u.status.ToLower().Contains("used")).ToList().Count : 0;
                int availableUserCount = items != null ? items.Where(u => u.status.ToLower().Contains("success")).ToList().Count : 0;
                TotalCoupon = usedUserCount + availableUserCount;
                // Shows the no-record message when there are no groups, or when ListOfCoupon is
                // null because items was null; lstCoupon is the backing field of ListOfCoupon.
                NoRecordMessage = lstCoupon?.Count == 0 || ListOfCoupon == null;
                return lstCoupon;
            }
            catch (Exception)
            {
                // The empty list is only returned, not assigned. If an item with a null status
                // throws partway through, bound properties keep whatever values were set before
                // the exception.
                return new List<claimcouponlist>();
            }
        }
    }
}
