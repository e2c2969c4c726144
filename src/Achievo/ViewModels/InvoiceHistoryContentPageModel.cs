/*
 * Drives an invoice claim history page: it loads a claim summary and a yearly bar chart, and opens
 * the pages for adding, resubmitting and downloading invoices. The constructor resets the shared
 * invoice filter and takes a GUID from the "invoiceClaimHistory" menu entry. It then starts the
 * summary load and the current-year chart load. Summary data is deserialized and merged by
 * GetDataByDate into one InvoiceHistory per invoice number, then grouped by claim day into
 * ListOfInvoice, with the overall total in ClaimedInvoice and ClaimedInvoiceCurrency. The loaders
 * and most commands post their work with MainThread.BeginInvokeOnMainThread and return at once, so
 * results arrive later through the RaiseAndSetIfChanged properties.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Akavache;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.DependencyServices;
using ALNERIO.Achievo.Models;
using static ALNERIO.Achievo.Models.Claim;
using static ALNERIO.Achievo.Models.Global;
using static ALNERIO.Achievo.Models.MenuModel;
using ALNERIO.Achievo.Service.Services.Networking;
using ALNERIO.Achievo.Util;
using ALNERIO.Achievo.Views;
using Microcharts;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Networking;
using Newtonsoft.Json;
using ReactiveUI;
using SkiaSharp;
using UraniumUI.Material.Controls;

namespace ALNERIO.Achievo.ViewModels
{
    /// <summary>
    /// ReactiveObject supplies RaiseAndSetIfChanged, which stores a new value and raises a change
    /// notification only when the value differs from the stored one.
    /// </summary>
    public class InvoiceHistoryContentPageModel : ReactiveObject
    {
        /// <summary>
        /// Total claimed value as display text: a rupee sign, a space and the culture-grouped
        /// integer part, written at the end of GetDataByDate.
        /// </summary>
        private string claimedInvoiceCurrency;
        private double claimedInvoice;
        /// <summary>
        /// Picks the bar value labels in ExecuteChartDataSet: true labels bars with
        /// quantityClaimed, false hands off to ToggleGraphData, which labels them with
        /// valueClaimed.
        /// </summary>
        private bool _switchToggle;
        private string comboBoxWaterMark;
        /// <summary>
        /// Starts as the current year as four-digit text, matching the watermark set in the
        /// constructor.
        /// </summary>
        private object comboBoxSelectedItem;
        /// <summary>
        /// Invoices grouped by claim day and month, built by GetDataByDate; listviewProduct
        /// searches these groups.
        /// </summary>
        private List<InvoiceHistoryList> lstInvoice;
        /// <summary>
        /// True when the last summary load left no items, including when the item list is null.
        /// </summary>
        private bool noRecordMessage;
        /// <summary>
        /// Year sent to GetInvoiceGraph by ExecuteChartDataSet and ToggleGraphData; when it is
        /// empty they fill in the current year and keep it here.
        /// </summary>
        private string _year;
        BarChart barChart;

        public string ClaimedInvoiceCurrency
        {
            get => claimedInvoiceCurrency;
            set => this.RaiseAndSetIfChanged(ref claimedInvoiceCurrency, value);
        }
        public double ClaimedInvoice
        {
            get => claimedInvoice;
            set => this.RaiseAndSetIfChanged(ref claimedInvoice, value);
        }
        public bool SwitchToggle
        {
            get => this._switchToggle;
            set => this.RaiseAndSetIfChanged(ref this._switchToggle, value);
        }
        public string ComboBoxWaterMark
        {
            get => this.comboBoxWaterMark;
            set => this.RaiseAndSetIfChanged(ref this.comboBoxWaterMark, value);
        }
        public object ComboBoxSelectedItem
        {
            get => this.comboBoxSelectedItem;
            set => this.RaiseAndSetIfChanged(ref this.comboBoxSelectedItem, value);
        }
        public List<InvoiceHistoryList> ListOfInvoice
        {
            get => lstInvoice;
            set => this.RaiseAndSetIfChanged(ref lstInvoice, value);
        }
        public bool NoRecordMessage
        {
            get => noRecordMessage;
            set => this.RaiseAndSetIfChanged(ref noRecordMessage, value);
        }
        /// <summary>
        /// Set by SelectedLanguageCommand. The parameter of GetGraph has the same name and hides
        /// this property inside that method.
        /// </summary>
        public string year
        {
            get => _year;
            set => this.RaiseAndSetIfChanged(ref _year, value);
        }
        /// <summary>
        /// A new BarChart replaces this value after each successful graph load, so a bound view
        /// redraws through the change notification.
        /// </summary>
        public BarChart BarChartValue
        {
            get => this.barChart;
            set => this.RaiseAndSetIfChanged(ref this.barChart, value);
        }
        public ReactiveCommand<Unit, Unit> BackButtonCommand { get; set; }
        public ReactiveCommand<Unit, Unit> ScanCouponCommand { get; internal set; }
        /// <summary>
        /// GUID taken from the URL of the "invoiceClaimHistory" menu entry, or empty when that
        /// entry is missing; it is passed to GetClaimSummary.
        /// </summary>
        public string InvoiceHistoryGUID = string.Empty;
        /// <summary>
        /// Raw summary from the last OK response; GetClaimHistory replaces it and ListView searches
        /// its flat items list.
        /// </summary>
        public InvoiceClaimHistoryModel ListInvoiceHistory = new InvoiceClaimHistoryModel();
        public InvoiceHistory InvoiceProducted = new InvoiceHistory();
        /// <summary>
        /// Holds the isSearch flag from the most recent successful GetClaimHistory call.
        /// </summary>
        public bool IsSearch;
       
        public InvoiceHistoryContentPageModel()
        {
            // Both commands run their Execute methods synchronously. The observables those methods
            // return are discarded, because the real work is queued on the main thread.
            BackButtonCommand = ReactiveCommand.Create(() =>
            {
                ExecuteBackCommand();
            });

            ScanCouponCommand = ReactiveCommand.Create(() =>
            {
                ExecuteScanCouponCommand();
            });

            // Exceptions thrown while a command runs go to Sentry. Without a ThrownExceptions
            // subscriber, ReactiveUI sends them to its default handler. Exceptions inside the
            // queued main-thread lambdas happen later and do not reach these subscriptions.
            BackButtonCommand.ThrownExceptions.Subscribe(ex =>

            {
                Sentry.SentrySdk.CaptureException(ex);
            });
            ScanCouponCommand.ThrownExceptions.Subscribe(ex =>

            {
                Sentry.SentrySdk.CaptureException(ex);
            });

            // The year combo box shows and selects the current year as four-digit text, the same
            // year the initial GetGraph call falls back to.
            this.ComboBoxSelectedItem = DateTime.Now.ToString("yyyy");
            ComboBoxWaterMark = DateTime.Now.ToString("yyyy");
            // The shared invoice filter and its Status are reset before the first summary request
            // is made.
            AppConstants.clearInvoiceFilter();
            AppConstants.Settings.InvoiceHistoryFilter.Status = string.Empty;
            // When MenuList is null or has no entry whose MenuType equals "invoiceClaimHistory"
            // exactly (case-sensitive), val is null and the GUID stays empty.
            var val = Data.MenuList?.Where(x => x.MenuType.Equals("invoiceClaimHistory")).FirstOrDefault();
            InvoiceHistoryGUID = val is not null ? StringUtil.ExtractGuid(val.Url) : string.Empty;
            // The GUID is also stored in shared AppConstants, where other code can read it.
            AppConstants.getInvoiceId = InvoiceHistoryGUID;
            // Both loads are queued on the main thread. Which one finishes first depends on the
            // network. GetGraph("") falls back to the current year without changing the year
            // property.
            GetClaimHistory(InvoiceHistoryGUID, false);
            GetGraph("");
        }
        /// <summary>
        /// Opens AddInvoicePage only when InvoiceClaimConfig is set. Online, it pushes the page
        /// straight away. Offline, it pushes the page only if the UserAccount cache holds
        /// "AddInvoicePageVisited"; Akavache's GetObject throws for a missing key, and the catch
        /// shows a toast instead. The returned observable completes before the navigation runs.
        /// </summary>
        public IObservable<Unit> ExecuteNavigateCommand()
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                if (!string.IsNullOrEmpty(AppConstants.Settings.InvoiceClaimConfig))
                {
                    if (AppConstants.NetworkStatus == NetworkAccess.Internet)
                    {
                        // The direct-navigation flag is cleared before each push, in both the
                        // online and cached branches.
                        IsNavigatedDirectlyToAddInvoicePage.isNavigatedDirectly = false;
                        Application.Current.MainPage.Navigation.PushAsync(new AddInvoicePage(null, ""));
                    }
                    else
                    {
                        try
                        {
                            await BlobCache.UserAccount.GetObject<string>("AddInvoicePageVisited");
                            IsNavigatedDirectlyToAddInvoicePage.isNavigatedDirectly = false;
                            Application.Current.MainPage.Navigation.PushAsync(new AddInvoicePage(null, ""));
                        }
                        catch (Exception e)
                        {
                            DependencyService.Get<IToast>().ShowToastMsg("No Cached Data to show in offline mode, when there is no internet!");
                        }
                    }
                    
                }
                else
                {
                    DependencyService.Get<IToast>().ShowToastMsg("Claim Submission not configured!");
                }
            });
            return Observable.Return(Unit.Default);
        }

        /// <summary>
        /// Bar heights always come from valueClaimed. SwitchToggle decides only whether the value
        /// labels show quantityClaimed, built here, or valueClaimed, built by ToggleGraphData.
        /// </summary>
        public IObservable<Unit> ExecuteChartDataSet()
        {

            if (SwitchToggle)
            {
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                    // This assigns the year property, so the defaulted year stays in place for
                    // later chart loads.
                    if (String.IsNullOrEmpty(year))
                    {
                        year = DateTime.Now.ToString("yyyy");
                    }
                    // When the response is null or not OK, nothing is built and the previous chart
                    // stays in place.
                    var response = await App.claimService.GetInvoiceGraph(year); var barDataList = new List<ChartEntry>();
                    if (response is not null && response.StatusCode is HttpStatusCode.OK)
                    {
                        var data = JsonConvert.DeserializeObject<List<Models.chartResponse.ChartData>>(response.Content);
                        Console.WriteLine(DateTime.Now.Month);
                        Console.WriteLine(DateTime.Now.Month.ToString("MMM"));
                        // The current month's abbreviation in the current culture, lower-cased. A
                        // bar is drawn in the highlight colour when its lower-cased month label
                        // starts with this text: with English names, "January" becomes "january",
                        // IndexOf("jan") is 0, so it is highlighted. Every other bar is grey.
                        var selectedMonth = DateTime.Now.ToString("MMM").ToLower();
                        foreach (var graph in data.ToList())
                        {
                            // The value label shortens quantityClaimed according to the length of
                            // its text. Four characters give the first digit and "K" (4500 →
                            // "4K"). Five give two digits and "K" (45000 → "45K"). Six give one
                            // digit and "L" (450000 → "4L"). Seven give two digits and "L"
                            // (4500000 → "45L"). Any other length shows the full text. Digits are
                            // cut off, not rounded, so 4999 → "4K". A sign or decimal separator
                            // counts toward the length.
                            var bar = new ChartEntry(((float)graph.valueClaimed))
                            {
                                Label = graph.month,
                                ValueLabel = graph.quantityClaimed.ToString().Length == 4 ? graph.quantityClaimed.ToString().Substring(0, 1) + "K" : graph.quantityClaimed.ToString().Length is 5 ? graph.quantityClaimed.ToString().Substring(0, 2) + "K" : graph.quantityClaimed.ToString().Length is 6 ? graph.quantityClaimed.ToString().Substring(0, 1) + "L" : graph.quantityClaimed.ToString().Length is 7 ? graph.quantityClaimed.ToString().Substring(0, 2) + "L" : graph.quantityClaimed.ToString(),
                                Color = graph.month.ToLower().IndexOf(selectedMonth) is 0 ? SKColor.Parse("#F3A087") : SKColor.Parse("#636363")
                            };
                            barDataList.Add(bar);
                        }
                        // The same fixed style is used by all three chart builders: pale
                        // background, grey labels, vertical labels and value labels at 30 text
                        // size.
                        var chart = new BarChart()
                        {
                            Entries = barDataList,
                            BackgroundColor = SKColor.Parse("#FDE9D1"),
                            ValueLabelOrientation = Orientation.Vertical,
                            LabelOrientation = Orientation.Vertical,
                            LabelTextSize = 30f,
                            LabelColor = SKColor.Parse("#636363")

                        };
                        BarChartValue = chart;
                    }
                    }
                    catch (Exception ex)
                    {
                        // Failures such as a deserialization error are only logged, and
                        // BarChartValue keeps its previous chart.
                        Console.WriteLine(ex);
                    }
                });
            }
            else
            {
                ToggleGraphData();
            }
            
            return Observable.Return(Unit.Default);
        }
        /// <summary>
        /// The shared resubmit id and flag are set before AddInvoicePage is created, so they are
        /// already in place when the page is built with the same invoiceId. Because the method is
        /// async void, the catch is the only handler for push failures.
        /// </summary>
        public async void Resubmit(string invoiceId)
        {
            try
            {
                AppConstants.resubmitId = invoiceId;
                AppConstants.resubmit = true;
                await Application.Current?.MainPage?.Navigation?.PushAsync(new AddInvoicePage(null, invoiceId));
            }
            catch (Exception t)
            {
                Console.WriteLine(t);
            }
        }

        /// <summary>
        /// Continues only when the device is online or the UserAccount cache holds
        /// "SubmitClaimResponse". It then checks camera permission and asks for it if needed; a
        /// refusal shows a toast and returns. With no network and no cached entry, it shows a
        /// check-internet toast.
        /// </summary>
        public IObservable<Unit> ExecuteScanCouponCommand()
        {
            MainThread.BeginInvokeOnMainThread(async () =>
             {
                 if (await isOfflineDataAvailableAsync("SubmitClaimResponse"))
                 {
                     var status = await Permissions.CheckStatusAsync<Permissions.Camera>();
                     if (status != PermissionStatus.Granted)
                     {
                         var permission = await Permissions.RequestAsync<Permissions.Camera>();
                         if (permission != PermissionStatus.Granted)
                         {
                             DependencyService.Get<IToast>().ShowToastMsg("Unable to take picture.");
                             return;
                         }
                     }
                 }
                 else
                 {
                     var Net = DependencyService.Get<IToast>();
                     Net.ShowToastMsg("Please check Internet and Try Again");
                 }
             });

            return Observable.Return(Unit.Default);
        }
        /// <summary>
        /// Pops the current page on the main thread. If Current, MainPage or Navigation is null,
        /// the null-conditional chain gives null, and awaiting null throws inside the queued
        /// lambda.
        /// </summary>
        IObservable<Unit> ExecuteBackCommand()
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await Application.Current?.MainPage?.Navigation?.PopAsync();
            });
            return Observable.Return(Unit.Default);
        }

        /// <summary>
        /// Returns true at once when online. Offline, it returns true only if objectKey is in the
        /// UserAccount cache. GetObject throws for a missing key, and that, like any other
        /// exception, gives false.
        /// </summary>
        async Task<bool> isOfflineDataAvailableAsync(string objectKey)
        {
            try
            {
                if (AppConstants.NetworkStatus == NetworkAccess.Internet)
                {
                    return true;
                }

                await BlobCache.UserAccount.GetObject<String>(objectKey);
                return true;

            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Stores the chosen year in the property and reloads the chart for it, with valueClaimed
        /// labels. The catch covers only the synchronous part, because GetGraph queues its own
        /// work.
        /// </summary>
        public async void SelectedLanguageCommand(String selectedItem)
        {
            try
            {
                year = selectedItem;
                GetGraph(selectedItem);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        /// <summary>
        /// Builds the chart like ExecuteChartDataSet, except that value labels come from
        /// valueClaimed with the same K/L shortening by text length, for example 12000 → "12K".
        /// </summary>
        public void ToggleGraphData()
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    if (String.IsNullOrEmpty(year))
                    {
                        year = DateTime.Now.ToString("yyyy");
                    }
                    var response = await App.claimService.GetInvoiceGraph(year); var barDataList = new List<ChartEntry>();

                    if (response is not null && response.StatusCode is HttpStatusCode.OK)
                    {

                        var data = JsonConvert.DeserializeObject<List<Models.chartResponse.ChartData>>(response.Content);
                        Console.WriteLine(DateTime.Now.Month);
                        Console.WriteLine(DateTime.Now.Month.ToString("MMM"));
                        var selectedMonth = DateTime.Now.ToString("MMM").ToLower();
                        foreach (var graph in data.ToList())
                        {
                            var bar = new ChartEntry(((float)graph.valueClaimed))
                            {
                                Label = graph.month,
                                ValueLabel = graph.valueClaimed.ToString().Length == 4 ? graph.valueClaimed.ToString().Substring(0, 1) + "K" : graph.valueClaimed.ToString().Length is 5 ? graph.valueClaimed.ToString().Substring(0, 2) + "K" : graph.valueClaimed.ToString().Length is 6 ? graph.valueClaimed.ToString().Substring(0, 1) + "L" : graph.valueClaimed.ToString().Length is 7 ? graph.valueClaimed.ToString().Substring(0, 2) + "L" : graph.valueClaimed.ToString(),
                                Color = graph.month.ToLower().IndexOf(selectedMonth) is 0 ? SKColor.Parse("#F3A087") : SKColor.Parse("#636363")
                            };
                            barDataList.Add(bar);
                        }
                        var chart = new BarChart()
                        {
                            Entries = barDataList,
                            BackgroundColor = SKColor.Parse("#FDE9D1"),
                            ValueLabelOrientation = Orientation.Vertical,
                            LabelOrientation = Orientation.Vertical,
                            LabelTextSize = 30f,
                            LabelColor = SKColor.Parse("#636363")

                        };
                        BarChartValue = chart;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            });
        }
        /// <summary>
        /// Builds the valueClaimed-labelled chart for the given year. An empty argument becomes the
        /// current year, but only in this method's parameter; the year property is not changed.
        /// </summary>
        public void GetGraph(string year = "")
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    if (String.IsNullOrEmpty(year))
                    {
                        year = DateTime.Now.ToString("yyyy");
                    }
                    var response = await App.claimService.GetInvoiceGraph(year);
                    var barDataList = new List<ChartEntry>();
                    if (response is not null && response.StatusCode is HttpStatusCode.OK)
                    {

                        var data = JsonConvert.DeserializeObject<List<Models.chartResponse.ChartData>>(response.Content);
                        Console.WriteLine(DateTime.Now.Month);
                        Console.WriteLine(DateTime.Now.Month.ToString("MMM"));
                        var selectedMonth = DateTime.Now.ToString("MMM").ToLower();
                        foreach (var graph in data.ToList())
                        {
                            var bar = new ChartEntry(((float)graph.valueClaimed))
                            {
                                Label = graph.month,
                                ValueLabel = graph.valueClaimed.ToString().Length == 4 ? graph.valueClaimed.ToString().Substring(0, 1) + "K" : graph.valueClaimed.ToString().Length is 5 ? graph.valueClaimed.ToString().Substring(0, 2) + "K" : graph.valueClaimed.ToString().Length is 6 ? graph.valueClaimed.ToString().Substring(0, 1) + "L" : graph.valueClaimed.ToString().Length is 7 ? graph.valueClaimed.ToString().Substring(0, 2) + "L" : graph.valueClaimed.ToString(),
                                Color = graph.month.ToLower().IndexOf(selectedMonth) is 0 ? SKColor.Parse("#F3A087") : SKColor.Parse("#636363")
                            };
                            barDataList.Add(bar);
                        }
                        var chart = new BarChart()
                        {
                            Entries = barDataList,
                            BackgroundColor = SKColor.Parse("#FDE9D1"),
                            ValueLabelOrientation = Orientation.Vertical,
                            LabelOrientation = Orientation.Vertical,
                            LabelTextSize = 30f,
                            LabelColor = SKColor.Parse("#636363")
                            
                        };
                        BarChartValue = chart;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            });
        }
        /// <summary>
        /// Fetches up to Data.invoiceClaimRecordsToFetch summary records for the given claim config
        /// id. An offline placeholder body leads to a toast and a return to the previous page. An
        /// OK response is deserialized and regrouped through GetDataByDate. A null response throws
        /// when Content is read and is only logged by the outer catch.
        /// </summary>
        public void GetClaimHistory(string ClaimConfigIDHistory, bool isSearch)
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    var response = await App.claimService.GetClaimSummary(ClaimConfigIDHistory, Data.invoiceClaimRecordsToFetch, false);

                    if (NetworkConnector.CheckForOfflineData(response.Content))
                    {
                        DependencyService.Get<IToast>().ShowToastMsg("The requested page has no offline cached to show in offline mode!");
                        ALNERIO.Achievo.Service.Services.Networking.NetworkConnector.NavigateToPreviousPage();

                        return;
                    }

                    // A non-OK response skips the regrouping, so ListInvoiceHistory and
                    // ListOfInvoice keep their earlier contents.
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        try
                        {
                            ListInvoiceHistory = JsonConvert.DeserializeObject<InvoiceClaimHistoryModel>(response.Content);
                            IsSearch = isSearch;
                            GetDataByDate(ListInvoiceHistory.items);
                        }
                        catch (Exception e)
                        {
                            // Deserialization or grouping errors, such as an unknown
                            // userdata.culture, appear as a toast and return before
                            // NoRecordMessage is updated.
                            DependencyService.Get<IToast>().ShowToastMsg(e.Message);
                            return;
                        }
                    }
                    // Worked from whatever ListInvoiceHistory holds now: a null or empty item list
                    // gives true, and one or more items give false.
                    NoRecordMessage = !((ListInvoiceHistory?.items?.Count ?? 0) > 0);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            });
        }

        /// <summary>
        /// Finds the date group that holds the invoice and returns that invoice from the group.
        /// If nothing matches, the index throws and a
        /// blank InvoiceHistory is returned.
        /// </summary>
        public InvoiceHistory listviewProduct(string classId)
        {
            try
            {
                // A null ListOfInvoice throws here and ends in the same blank result as an id that
                // matches nothing.
                var selected = ListOfInvoice.Where(x => x.ToList().Any(a => a.invoiceId == classId)).ToList();
                return selected[0].First(a => a.invoiceId == classId);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return new InvoiceHistory();
            }
           
        }
        /// <summary>
        /// Searches the flat summary items, not the groups. An id that matches nothing returns null
        /// from FirstOrDefault; a blank InvoiceHistory comes back only when an exception is thrown,
        /// for example when items is null. Single-line invoices are the same objects GetDataByDate
        /// put in the groups, while merged invoices are separate objects.
        /// </summary>
        public InvoiceHistory ListView(string classId)
        {
            try
            {
                return ListInvoiceHistory.items.Where(x => x.invoiceId == classId).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return new InvoiceHistory();
            }
            
        }
        /// <summary>
        /// Lists the invoice's files with GetFileInfo, then downloads and saves them one at a time.
        /// Storage write permission is checked, and requested if needed, for every file. Each
        /// iteration overwrites isAllDownloadDone, so the final alert or toast reflects the last
        /// file only. An empty file list leaves it false and shows the error toast.
        /// </summary>
        public async void DownloadInvoiceFile(string invoiceId)
        {

            var response = await App.claimService.GetFileInfo(invoiceId);
            bool isAllDownloadDone = false;
            if (response.StatusCode is HttpStatusCode.OK)
            {
                var data = JsonConvert.DeserializeObject<List<FileBox>>(response.Content);

                int fileCount = 0;
                while (fileCount < data.Count)
                {
                    // Splitting on '.' assumes the file name has an extension. A name without a
                    // dot has no ext[1] and is left as it is.
                    var ext = data[fileCount].fileName.Split('.');
                    if (ext.Length > 1) ext[1] = "." + ext[1];

                    // The file's location, name, path and type are passed along with the invoice
                    // id for each download.
                    var downloadFile = await App.claimService.DownloadFile(data[fileCount].fileLocation, data[fileCount].fileName, data[fileCount].filePath, data[fileCount].fileType, invoiceId);
                    if (downloadFile.StatusCode == HttpStatusCode.OK)
                    {
                        try
                        {
                            var status = PermissionStatus.Unknown;
                            status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();

                            if (status != PermissionStatus.Granted)
                            {
                                status = await Permissions.RequestAsync<Permissions.StorageWrite>();
                            }
                            if (status == PermissionStatus.Granted)
                            {
                                // The downloaded bytes are saved under the file name reported by
                                // GetFileInfo.
                                DependencyService.Get<ISave>().Save(downloadFile.fileArray, data[fileCount].fileName);
                                isAllDownloadDone = true;
                            }
                            else
                            {
                                isAllDownloadDone = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex);
                        }
                    }
                    else
                    {
                        isAllDownloadDone = false;
                    }
                        // The counter advances whatever the outcome, so a failed file does not
                        // stop the remaining ones.
                        fileCount++;
                }
                if (isAllDownloadDone)
                {
                    UserDialogs.Instance.Alert("File(s) downloaded!", "Success", "Ok");
                }
                else
                {
                    var Net = DependencyService.Get<IToast>();
                    Net.ShowToastMsg("Something went wrong with download..Please try later");
                }
            }
            else
            {
                var Net = DependencyService.Get<IToast>();
                Net.ShowToastMsg("Something went wrong with download..Please try later");
            }
        }

        /// <summary>
        /// Builds one InvoiceHistory per invoice number. A number with several line items becomes a
        /// new model whose ProductList holds one entry per line. A number with one line item reuses
        /// that item. The models are then grouped by claim day and month, and the overall total is
        /// set from every raw line item.
        /// </summary>
        public List<InvoiceHistoryList> GetDataByDate(List<InvoiceHistory> items)
        {
            var finalList = new List<InvoiceHistory>();
            // Both cultures come from userdata.culture. The first, with user overrides, supplies
            // the number format for "N"; the second formats the single-item "₹0" text. An unknown
            // name throws CultureNotFoundException before anything is built.
            var language = new CultureInfo(userdata.culture, true);
            System.Globalization.NumberFormatInfo provider = language.NumberFormat;
            CultureInfo culture = new(userdata.culture);
            // Every pass rescans all items for lines with the same invoice number. The finalList
            // check below skips every later line of an invoice number that has already been
            // merged.
            foreach (var item in items.ToList())
            {
                var model = new InvoiceHistory();
                var values = items.Where(c => c.invoiceNumber == item.invoiceNumber).ToList();
                if (!finalList.Any(i => i.invoiceNumber == item.invoiceNumber) && values.Count > 1)
                {
                    foreach (var value in values.ToList())
                    {

                        if (model.ProductList is null)
                            model.ProductList = new List<InvoiceProduct>();
                        var Invoiceproduct = new InvoiceProduct()
                        {
                            DisplayInvoiceNo = "Invoice #" + item.invoiceNumber,
                            ProductName = value.sku,
                            status = value.status,
                            value = value.value,
                            valueInCurrency = value.value.ToString("N", provider),
                            quantity = value.quantity,
                            dateOfSale = value.dateOfSale,
                            claimedDate =value.claimedDate,
                            rejectReason = value.rejectReason,
                            remarks = value.remarks,
                            invoiceId = value.invoiceId,
                            lineItemID = value.lineItemID,
                            disableChallenge = value.disableChallenge
                        };
                        // "N" adds group separators and decimals, and the split keeps the text
                        // before the first "." only. With en-IN, 123456.7 → "1,23,456.70" → "₹
                        // 1,23,456".
                        Invoiceproduct.valueInCurrency = "₹ " + Invoiceproduct.valueInCurrency.Split(".")[0];
                        model.ProductList.Add(Invoiceproduct);

                        // value sums the line values, while TotalAmt sums value times quantity.
                        // For example, lines of 100 × 2 and 50 × 1 give value 150 and TotalAmt
                        // 250.
                        model.value += value.value;
                        model.invoiceNumber = item.invoiceNumber;
                        // Header fields are rewritten on every line, so status, dates, userName
                        // and invoiceId end up with the values from the last line of the invoice.
                        model.actionDate = item.actionDate;
                        model.invoiceId=item.invoiceId;
                        model.claimedDate = Invoiceproduct.claimedDate;
                        model.dateOfSale = Invoiceproduct.dateOfSale;
                        model.userName = value.userName;
                        model.status = Invoiceproduct.status;
                        model.invoiceId = Invoiceproduct.invoiceId;
                        var total = Invoiceproduct.value * Invoiceproduct.quantity;
                        model.TotalAmt += total;
                        model.IsMultipleProduct = true;
                        model.IsSingleProduct = false;
                        // Inside this branch the list ends with at least two entries, so the final
                        // height is count × 106, for example 3 lines → 318. The 90 fallback only
                        // applies after the first line.
                        model.FrameHeightRequest = model.ProductList.Count > 1 ? model.ProductList.Count * 106 : 90;
                    }
                    // The merged value is formatted once, after all lines are added, with the same
                    // truncating split.
                    model.valueInCurrency = model.value.ToString("N", provider);
                    model.valueInCurrency = "₹ " + model.valueInCurrency.Split(".")[0];
                    finalList.Add(model);

                }
                else if (!finalList.Any(i => i.invoiceNumber == item.invoiceNumber))
                {
                    //single product item
                    model = item;
                    // model is the original item object, so these flags and the new ProductList
                    // also show on the instance held in ListInvoiceHistory.items.
                    model.IsSingleProduct = true;
                    model.IsMultipleProduct = false;
                    model.ProductList = new List<InvoiceProduct>();
                    var product = new InvoiceProduct()
                    {
                        DisplayInvoiceNo = "Invoice #" + item.invoiceNumber,
                        ProductName = item.sku,
                        status = item.status,
                        value = item.value,
                        valueInCurrency = string.Format(provider, "₹0", item.value),
                        quantity = item.quantity,
                        dateOfSale = item.dateOfSale,
                        claimedDate= item.claimedDate,
                        rejectReason=item.rejectReason,
                        remarks=item.remarks,
                        UserName=item.userName,
                        invoiceId=item.invoiceId,
                        lineItemID=item.lineItemID,
                        disableChallenge=item.disableChallenge

                    };
                    // Replaces the product text with the custom "₹0" format. This rounds to a
                    // whole number with no group separator and no space, for example 12345.6 →
                    // "₹12346".
                    product.valueInCurrency = item.value.ToString("₹0", culture);
                    model.claimedDate = item.claimedDate;
                    model.userName=item.userName;
                    model.status = item.status;
                    model.invoiceId = item.invoiceId;

                    model.ProductList.Add(product);
                    // The header text is cut off, not rounded: 99.9 → "99.90" → "₹ 99". The
                    // product line above would show "₹100".
                    model.valueInCurrency = item.value.ToString("N", provider); ;
                    model.valueInCurrency = "₹ " + model.valueInCurrency.Split(".")[0];
                    // The amount is added to whatever TotalAmt the item already holds.
                    var amt = product.value * product.quantity; ;
                    model.TotalAmt += amt;
                    finalList.Add(model);
                }
            }
            // Groups are keyed by two-digit day and culture-abbreviated month only, so claims from
            // the same day in different years share a group. GroupBy keeps the order in which keys
            // first appear in finalList.
            ListOfInvoice = finalList.GroupBy(x => x.claimedDate.ToString("dd MMM")).Select(x => new InvoiceHistoryList(x.Key, x.ToList())).ToList();
            // Sums every raw line item, not the merged models. For example, items of 100 and 50
            // give 150, shown as "₹ 150" after the "N" split.
            ClaimedInvoice = items.Sum(x => x.value);
            var val = ClaimedInvoice.ToString("N", provider).ToString();
            ClaimedInvoiceCurrency = "\u20B9" + " " + val.Split(".")[0];
            return ListOfInvoice;
        }

    }
}
