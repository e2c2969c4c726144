/*
 * Runs a sales-history screen. It loads sales claims from the claim service and splits them by
 * claimBtnEnable into two lists grouped by date. The user can tick single sales or whole date
 * groups, and ticked sales are submitted as claims. Start-up work is queued on the main thread: it
 * resets the shared sales claim filter, empties the lists, loads claim config and audience status
 * (which decides IsResolvingAudience before the data load), and builds the yearly bar chart. Most
 * network calls run inside MainThread.BeginInvokeOnMainThread lambdas, so the public methods
 * return before their results change the bound properties.
 */
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.Models;
using Microcharts;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.DependencyServices;
using ReactiveUI;
using System.Net.Mail;
using static ALNERIO.Achievo.Models.SalesClaim;
using static ALNERIO.Achievo.Models.Claim;
using static ALNERIO.Achievo.Models.Global;
using Microsoft.Maui.ApplicationModel;
using System.Globalization;
using System.Linq;
using Application = Microsoft.Maui.Controls.Application;
using ALNERIO.Achievo.Service.Services.Networking;
using Mopups.Services;
using SkiaSharp;
using System.Net; 
using static ALNERIO.Achievo.Models.chartResponse;
using Microsoft.Maui.ApplicationModel;
using System.Linq;

#nullable enable

namespace ALNERIO.Achievo.ViewModels;



/// <summary>
/// Holds the screen state as ReactiveUI properties. RaiseAndSetIfChanged raises a change only when
/// the new value differs from the stored one, so setting the same list reference again notifies
/// nothing.
/// </summary>
public class SalesHistoryPageViewModel :ReactiveObject
{
    #region private attributes
    /// <summary>
    /// Number of items in the last loaded response whose claimStatus name is exactly "Claimed".
    /// </summary>
    private int totalCoupon;
    private bool showClaimButton;
    private bool showClaimedTab;
    private bool isClaimBtnEnabled = true;
    /// <summary>
    /// Starts as the translated sales text plus "(0)". The tab commands later overwrite it with
    /// literal "Sales (n)" strings.
    /// </summary>
    private string totalCount = AppConstants.ApiUrl.SelectedCultureTrans.SalesTrans+"(0)";
    /// <summary>
    /// The unclaimed tab is the one shown when the screen opens.
    /// </summary>
    private bool showUnClaimedTab = true;
    private bool showClaimedTabNormalText = true;
    private bool isLoaderVisible;
    /// <summary>
    /// Set to true only when the resolving-audience check answers "true". Nothing in this class
    /// sets it back to false, and while it is true the check commands never re-enable the claim
    /// button.
    /// </summary>
    private bool isResolvingAudience;
    private bool showUnClaimedTabNormalText;
    private List<ItemSalesData>? resListUnClaimedSalesData;
    /// <summary>
    /// Date groups of sales whose claimBtnEnable is false; the claimed tab reads its count from
    /// this list.
    /// </summary>
    private List<ListSalesClaimData> listSalesData;
    private List<ListSalesClaimData>? addClaimedSalesData;
    private BarChart barChart;
    private string _year;
    private bool _switchToggle;
    private List<ListSalesClaimData>? addUnClaimedSalesData;
    /// <summary>
    /// Date groups of sales whose claimBtnEnable is true. The check commands flip flags inside
    /// these groups, and the bulk claim walks them to find ticked sales.
    /// </summary>
    private List<ListSalesClaimData>? listUnClaimedSalesData;
    /// <summary>
    /// The last sale passed to ExecuteTheClaimCheckedCommand; the unclaimed tab command reads it to
    /// decide whether to show the claim button again.
    /// </summary>
    private ItemSalesData selectedClaim;
    /// <summary>
    /// The last deserialized claim data response; ListView searches its items by saleId.
    /// </summary>
    private SalesClaimDataResponse _salesClaimResponse;
    #endregion

    #region public attribute
    public int TotalCoupon
    {
        get { return totalCoupon; }
        set { this.RaiseAndSetIfChanged(ref totalCoupon, value); }
    }
    public bool ShowClaimButton
    {
        get { return showClaimButton; }
        set
        {
            this.RaiseAndSetIfChanged(ref showClaimButton, value);
        }
    }
    public bool ShowClaimedTab
    {
        get { return showClaimedTab; }
        set { this.RaiseAndSetIfChanged(ref showClaimedTab, value); }
    }
  

   
    /// <summary>
    /// Starts true. Both check commands reset it to false and set it back to true only when some
    /// sale canBeClaimed and IsResolvingAudience is false.
    /// </summary>
    public bool IsClaimBtnEnabled
    {
        get { return isClaimBtnEnabled; }
        set
        { 
            this.RaiseAndSetIfChanged(ref isClaimBtnEnabled, value);
        }
    }
    public string TotalCount
    {
        get { return totalCount; }
        set { this.RaiseAndSetIfChanged(ref totalCount, value); }
    }
    public bool ShowUnClaimedTab
    {
        get { return showUnClaimedTab; }
        set
        {
            this.RaiseAndSetIfChanged(ref showUnClaimedTab, value);
        }
    }
    public bool ShowClaimedTabNormalText
    {
        get { return showClaimedTabNormalText; }
        set { this.RaiseAndSetIfChanged(ref showClaimedTabNormalText, value); }
    }
    public bool IsLoaderVisible
    {
        get { return isLoaderVisible; }
        set { this.RaiseAndSetIfChanged(ref isLoaderVisible, value); }
    }
    public bool IsResolvingAudience
    {
        get { return isResolvingAudience; }
        set { this.RaiseAndSetIfChanged(ref isResolvingAudience, value); }
    }
    public bool ShowUnClaimedTabNormalText
    {
        get { return showUnClaimedTabNormalText; }
        set { this.RaiseAndSetIfChanged(ref showUnClaimedTabNormalText, value); }
    }
    public List<ItemSalesData>? ResListUnClaimedSalesData { get { return resListUnClaimedSalesData; } set { this.RaiseAndSetIfChanged(ref resListUnClaimedSalesData, value); } }
    public List<ListSalesClaimData> ListSalesData { get { return listSalesData; } set { this.RaiseAndSetIfChanged(ref listSalesData, value); } }
    public List<ListSalesClaimData>? AddClaimedSalesData { get { return addClaimedSalesData; } set { this.RaiseAndSetIfChanged(ref addClaimedSalesData, value); } }
    public BarChart BarChartValue { get { return barChart; } set { this.RaiseAndSetIfChanged(ref barChart, value); } }
    /// <summary>
    /// Year used by ToggleGraphData and ExecuteChartDataSet. When it is empty those methods fill it
    /// with the current four-digit year before requesting the graph.
    /// </summary>
    public string year { get { return _year; } set { this.RaiseAndSetIfChanged(ref _year, value); } }
    /// <summary>
    /// When true, ExecuteChartDataSet charts claimed quantity; when false, it charts claimed value
    /// through ToggleGraphData.
    /// </summary>
    public bool SwitchToggle { get { return _switchToggle; } set { this.RaiseAndSetIfChanged(ref _switchToggle, value); } }
    public List<ListSalesClaimData>? AddUnClaimedSalesData { get { return addUnClaimedSalesData; } set { this.RaiseAndSetIfChanged(ref addUnClaimedSalesData, value); } }
    public List<ListSalesClaimData>? ListUnClaimedSalesData { get { return listUnClaimedSalesData; } set { this.RaiseAndSetIfChanged(ref listUnClaimedSalesData, value); } }
    public ItemSalesData SelectedClaim { get { return selectedClaim; } set { this.RaiseAndSetIfChanged(ref selectedClaim, value); } }
    public SalesClaimDataResponse salesClaimResponse { get { return _salesClaimResponse; } set { this.RaiseAndSetIfChanged(ref _salesClaimResponse, value); } }
    #endregion
    #region Public Commands
    public ReactiveCommand<Unit, Unit> TheBackBtnCommand { get; }
    public ReactiveCommand<Unit, Unit> TheTabUnClaimedCommand { get; }
    public ReactiveCommand<Unit, Unit> TheTabClaimedCommand { get; }
    public ReactiveCommand<Unit, Unit> TheFilterCommand { get; }
    
    public ReactiveCommand<Unit, Unit> TheClaimBtnCommand { get; }
    #endregion
    public SalesHistoryPageViewModel()
    {
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            // Replaces the app-wide SalesClaimFilter with a new instance, so filter choices made
            // on an earlier visit don't carry into this screen.
            AppConstants.Settings.SalesClaimFilter = new InvoiceClaimFilter();
            TotalCoupon = 0;
            AddUnClaimedSalesData = new List<ListSalesClaimData>();
            AddClaimedSalesData = new List<ListSalesClaimData>();
            ListSalesData = new List<ListSalesClaimData>();
            salesClaimResponse = new SalesClaimDataResponse();
            // Starts the chain config, then audience check, then claim data, which also sets
            // IsResolvingAudience before the items are loaded.
            GetSalesClaimButton();
            // Called with no argument, so the chart is built for the current year.
            GetSalesBarGraph();
        });

        // Each command wraps a private method and discards the observable it returns. The command
        // therefore completes as soon as the method has queued its work.
        TheTabUnClaimedCommand = ReactiveCommand.Create(() => { ExecuteTheTabUnClaimedCommand(); });
        TheTabClaimedCommand = ReactiveCommand.Create(() => { ExecuteTheTabClaimedCommand(); });
        TheFilterCommand = ReactiveCommand.Create(() => { ExecuteTheFilterCommand(); });
        TheClaimBtnCommand = ReactiveCommand.Create(() => { ExecuteTheClaimBtnCommand(); });
        TheBackBtnCommand = ReactiveCommand.Create(() => { ExecuteTheBackBtnCommand(); });


        // Sends any exception thrown by the command body to Sentry. Subscribing to
        // ThrownExceptions also stops ReactiveUI from passing the error to its default handler.
        TheTabUnClaimedCommand.ThrownExceptions.Subscribe(ex =>
        {

            Sentry.SentrySdk.CaptureException(ex);
        });
        TheTabClaimedCommand.ThrownExceptions.Subscribe(ex =>
        {

            Sentry.SentrySdk.CaptureException(ex);
        });
        TheFilterCommand.ThrownExceptions.Subscribe(ex =>
        {

            Sentry.SentrySdk.CaptureException(ex);
        });
        TheClaimBtnCommand.ThrownExceptions.Subscribe(ex =>
        {

            Sentry.SentrySdk.CaptureException(ex);
        });
        TheBackBtnCommand.ThrownExceptions.Subscribe(ex =>
        {

            Sentry.SentrySdk.CaptureException(ex);
        });
    }
    /// <summary>
    /// Call for the BackBtnCmd
    /// </summary>
    /// <returns></returns>
    private IObservable<Unit> ExecuteTheBackBtnCommand()
    {
        // Pops the page on the main thread; the method returns before the navigation finishes.
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            await Application.Current.MainPage.Navigation.PopAsync();
        });
        return Observable.Return(Unit.Default);
    }
    /// <summary>
    /// Call At the init
    /// </summary>
    private void GetSalesClaimButton()
    {
        // GetUpdatedSalesClaim is async void, so it is started here without being awaited.
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            GetUpdatedSalesClaim();
        });
    }

    /// <summary>
    /// Call to get the count and price for the graph
    /// </summary>
    /// <param name="year"></param>
    public void GetSalesBarGraph(string year = "")
    {
        // The parameter shadows the year property, so an empty argument becomes the current year
        // only inside this call and the property is left unchanged.
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            try
            {

                if (string.IsNullOrEmpty(year))
                {
                    year = DateTime.Now.ToString("yyyy");
                }
                // Only an OK response rebuilds the chart; any other response leaves the previous
                // chart in place.
                ServiceResponse response = await App.claimService.GetSalesGraph(year);
                if (response != null && response.StatusCode == HttpStatusCode.OK)
                {
                    List<ChartData> chartData = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ChartData>>(response.Content);
                    var entries = new List<ChartEntry>();
                    // The abbreviated current month name in the current culture, lowercased (for
                    // example "mar"). IndexOf == 0 below means the month label starts with it, so
                    // both "Mar" and "March" get the highlight colour.
                    var  currentMonth = DateTime.Now.ToString("MMM").ToLower(); ;
                    foreach (var item in chartData.ToList())
                    {
                        
                            // The value label here is the full number, unlike the abbreviated
                            // labels built in ToggleGraphData.
                            var entry = new ChartEntry((float)item.valueClaimed)
                            {
                                Label = item.month,
                                ValueLabel = item.valueClaimed.ToString(),
                                Color = item.month.ToLower().IndexOf(currentMonth)== 0 ? SKColor.Parse("#F3A087") : SKColor.Parse("#636363") ,
                            };
                            entries.Add(entry);
                        
                    }
                    var barchart = new BarChart
                    {
                        Entries = entries,
                        BackgroundColor = SKColor.Parse("#FDE9D1"),
                        ValueLabelOrientation = Orientation.Horizontal,
                        LabelOrientation = Orientation.Horizontal,
                        LabelTextSize = 30,
                        LabelColor = SKColor.Parse("#636363"),
                    };

                    // Assigning a new chart object raises the change, so the bound chart view
                    // redraws.
                    BarChartValue = barchart;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        });
    }


    /// <summary>
    /// Call to get the updated claim
    /// </summary>
    public async void GetUpdatedSalesClaim()
    {
        try
        {
            // The loader is shown for the config and audience requests.
            IsLoaderVisible = true;
            ServiceResponse response = await App.claimService.GetClaimConfigInfo(salesClaimURL.salesClaimUrl);
            // When the response content marks offline cached data, a toast is shown and the user
            // is sent back. The return skips hiding the loader.
            if (NetworkConnector.CheckForOfflineData(response.Content))
            {
                DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.NoOffLineCachedCoupon);
                NetworkConnector.NavigateToPreviousPage();
                return;
            }
            if (response.StatusCode == System.Net.HttpStatusCode.OK && response.Content != null)
            {
                SalesClaimResponse salesClaimresponse = Newtonsoft.Json.JsonConvert.DeserializeObject<SalesClaimResponse>(
                            response.Content);
                // Asks whether the audience id from the config is still resolving. Only status OK
                // with a body of "true", compared in lowercase, sets the flag; both branches then
                // load the same claim data.
                var resolvingAudienceResponse = await App.claimService.GetSalesResolvingAudience(salesClaimresponse.resolvingAudienceId);
                if (resolvingAudienceResponse.StatusCode == System.Net.HttpStatusCode.OK && resolvingAudienceResponse.Content.ToLower() == "true")
                {
                    // Set before GetSalesClaim runs, so the value copied onto each item reflects
                    // it.
                    IsResolvingAudience = true;
                    /* Call for the sales claim data */
                    GetSalesClaim();
                }
                else
                {
                    /* Call for the sales claim data */
                    GetSalesClaim();
                }

            }
            // Reached once GetSalesClaim has queued its request, which is before the list has
            // arrived.
            IsLoaderVisible = false;
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }
    /// <summary>
    /// Gets the List of Data
    /// </summary>
    public  void GetSalesClaim()
    {
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            try
            {
                // Requests claim data for the sales claim URL with the arguments 10 and 1. It uses
                // the same offline check as the config request.
                ServiceResponse response = await App.claimService.GetClaimData(salesClaimURL.salesClaimUrl, 10, 1);
                if (NetworkConnector.CheckForOfflineData(response.Content))
                {
                    DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.NoOffLineCachedCoupon);
                    NetworkConnector.NavigateToPreviousPage();
                    return;
                }
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    salesClaimResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<SalesClaimDataResponse>(
    response.Content);
                    // The comparison is case-sensitive and exact, so only a status name of
                    // "Claimed" is counted.
                    TotalCoupon = salesClaimResponse.items.Where(x => x.claimStatus.name.Equals("Claimed")).Count();
                    foreach (var i in salesClaimResponse.items.ToList())
                    {
                        // Copies the audience flag onto every item so each item carries it
                        // alongside its own data.
                        i.isResolvingAudience = IsResolvingAudience;
                        foreach (var att in i.attributes.ToList())
                        {
                            // Only the attribute named exactly "Date of Sale" is rewritten. Its
                            // string is parsed with the invariant culture and re-formatted as day,
                            // month number and year separated by spaces.
                            if (att.name.Equals("Date of Sale"))
                            {
                                string date = att.valueAsString.ToString();
                                att.valueAsString = DateTime.Parse(date, CultureInfo.InvariantCulture).ToString("dd MM yyyy");
                            }
                        }
                    }
                    // Grouping uses each item's dateOfSale value, not the attribute string
                    // rewritten above.
                    GetDataByDate(salesClaimResponse.items);
                    isLoaderVisible = false;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        });
    }
    /// <summary>
    /// Groups the sales by their date of sale
    /// </summary>
    /// <param name="items"></param>
    /// <returns></returns>
    public List<ListSalesClaimData> GetDataByDate(List<ItemSalesData>? items)
    {
        try
        {
        // Sales are grouped by date of sale formatted as "dd MMM yyyy", so every sale on 05 Mar
        // 2024 lands in one group keyed "05 Mar 2024" whatever its time of day. Unclaimed sales go
        // to the unclaimed tab's list, the others to the claimed tab's. A null list sets both
        // lists to null rather than to empty lists.
        ListSalesData = items == null ? null : items.Where(x => !x.claimBtnEnable).GroupBy(x => x.dateOfSale.ToString("dd MMM yyyy")).Select(x => new ListSalesClaimData(x.Key, x.ToList())).ToList();
        ListUnClaimedSalesData = items == null ? null : items.Where(x => x.claimBtnEnable).GroupBy(x => x.dateOfSale.ToString("dd MMM yyyy")).Select(x => new ListSalesClaimData(x.Key, x.ToList())).ToList();

        // Returns only the claimed-tab groups. The call in GetSalesClaim ignores the return value
        // and relies on the two properties set above.
        return listSalesData;


        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
            // On an exception it returns whatever the field held before this call.
            return listSalesData;
        }
    }
    /// <summary>
    /// Call to move to the Filter page
    /// </summary>
    /// <returns></returns>
    private IObservable<Unit> ExecuteTheFilterCommand()
    {
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            // Opens the filter page as a Mopups popup, passing the key "SalesClaim". The command
            // returns before the popup appears.
            await MopupService.Instance.PushAsync(new Views.FilterPage("SalesClaim"));
        });
        return Observable.Return(Unit.Default);
    }
    /// <summary>
    /// Submits the claim for a single sale
    /// </summary>
    /// <param name="saleId"></param>
    public async void ExecuteClaimCommand(string saleId)
    {
        try
        {
            // Only one sale is submitted here, so this count ends as either 0 or 1.
            int failueCount = 0;
            ServiceResponse response = await App.claimService.SalesClaimSubmit(saleId, salesClaimURL.salesClaimUrl);
            // A status of Accepted or OK with a non-empty body counts as success. Any other
            // status, or an empty body, counts as a failure.
            if (((response.StatusCode != HttpStatusCode.Accepted) && (response.StatusCode != HttpStatusCode.OK)) || string.IsNullOrEmpty(response.Content))
            {
                failueCount++;
            }
            if (failueCount > 0)
            {
                // The list is reloaded in both branches, so the sale's new state comes from the
                // server rather than from local flags.
                GetSalesClaim();
                // The failure toast places the count between two translated texts.
                DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.ClaimSubmissionFailed + failueCount.ToString() + AppConstants.ApiUrl.SelectedCultureTrans.Claims);
            }
            else
            {
                GetSalesClaim();
                DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.ClaimSuccessful);
            }

        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }
    /// <summary>
    /// call for the claim btn
    /// </summary>
    /// <returns></returns>
    private IObservable<Unit> ExecuteTheClaimBtnCommand()
    {
        // The outer try only covers queueing the work; errors raised while submitting are caught
        // by the inner try.
        try
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                // Hidden before submitting. It reappears only when a check command sets it again
                // after the reload.
                ShowClaimButton = false;
                
                int failueCount = 0;
                // Walks every date group and every sale in it, and awaits each submission in turn,
                // so sales are claimed one at a time in list order.
                foreach (var x in ListUnClaimedSalesData.ToList())
                {
                    foreach (var y in x.ToList())
                    {
                        // isChecked is nullable, so null counts as unticked and such sales are not
                        // submitted.
                        if (y.isChecked == true)
                        {
                            ServiceResponse response = await App.claimService.SalesClaimSubmit(y.saleId, salesClaimURL.salesClaimUrl);
                            // As in the single-sale path, Accepted or OK with a non-empty body
                            // counts as success.
                            if (((response.StatusCode != HttpStatusCode.Accepted) && (response.StatusCode != HttpStatusCode.OK)) || string.IsNullOrEmpty(response.Content))
                            {
                                failueCount++;
                            }
                        }
                    }
                }
                // Any failure picks the failure toast. Here the toast joins the two translated
                // texts without inserting the count.
                if (failueCount > 0)
                {
                    // Reloading rebuilds both lists from the server response.
                    GetSalesClaim();
                    DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.ClaimSubmissionFailed + AppConstants.ApiUrl.SelectedCultureTrans.Claims);
                }
                else
                {
                    GetSalesClaim();
                    DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.ClaimSuccessful);
                }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            });

        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
        return Observable.Return(Unit.Default);
    }
    /// <summary>
    /// Finds the sale with the given id
    /// </summary>
    /// <param name="classId"></param>
    /// <returns></returns>
    public ItemSalesData ListView(string classId)
    {
        try
        {
            // Returns the first item whose saleId matches, or null when none does. If an exception
            // is thrown, a new empty ItemSalesData is returned instead.
            return salesClaimResponse.items.Where(x => x.saleId == classId).FirstOrDefault();
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
            return new ItemSalesData();
        }
    }

    /// <summary>
    /// Toggles every sale in the date group whose dateTime equals the argument, then recomputes the
    /// claim-button flags over all groups.
    /// </summary>
    public void ExecuteTheGroupClaimCheckedCommand(string selectedDateTime)
    {
        try
        {
            // Both flags start false and are set true below only if some sale is ticked, or some
            // sale canBeClaimed while the audience is not resolving.
            ShowClaimButton = IsClaimBtnEnabled = false;

            
            ListUnClaimedSalesData.ToList().ForEach(z =>
            {
                if(z.dateTime == selectedDateTime)
                {
                    // Flips the group's own ticked and unticked flags. Its items then follow the
                    // group's new state.
                    z.isChecked = !z.isChecked;
                    z.isUnChecked = !z.isUnChecked;
                    z.ToList().ForEach(item =>
                    {

                        // A group that is now unticked clears all its items; otherwise all its
                        // items are ticked. For example, a group of 3 with 1 ticked that becomes
                        // ticked ends with all 3 ticked.
                        if (z.isUnChecked == true)
                        {
                            item.isChecked = false;
                        }
                        else
                        {

                            ShowClaimButton = true;
                            item.isChecked = true;
                        }
                        // Keeps each item's isUnChecked as the exact inverse of isChecked.
                        item.isUnChecked = !item.isChecked;
                        if (item.isChecked == true)
                        {
                            ShowClaimButton = true;
                        }
                        if (item.canBeClaimed == true)
                        {
                            if (!IsResolvingAudience)
                            {
                                IsClaimBtnEnabled = true;
                            }
                        }
                    });
                    // Builds "Selected n" from the ticked items in this group, for example
                    // "Selected 3" after ticking a group of three.
                    z.selectedClaimCount = "Selected " + z.ToList().Where(x=>x.isChecked == true).Count().ToString();
                }
                else
                {
                    // Other groups keep their ticks but still count toward showing and enabling
                    // the claim button.
                    z.ToList().ForEach(item =>
                    {
                        if (item.isChecked == true)
                        {
                            ShowClaimButton = true;
                        }
                        if (item.canBeClaimed)
                        {
                            if (!IsResolvingAudience)
                            {
                                IsClaimBtnEnabled = true;
                            }
                        }
                    });
                }
            });

            // Swapping through an empty list makes RaiseAndSetIfChanged see two different
            // references, so the bound list re-renders with the changed flags. Assigning the same
            // reference straight back would raise nothing.
            var list = ListUnClaimedSalesData;
            ListUnClaimedSalesData = new List<ListSalesClaimData>();
            ListUnClaimedSalesData = list;
        }
        catch(Exception)
        {

        }
    }
    /// <summary>
    /// Builds the claimed-value chart for the year property, with abbreviated value labels.
    /// </summary>
    public void ToggleGraphData()
    {
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            try
            {

                if (string.IsNullOrEmpty(year))
                {
                    year = DateTime.Now.ToString("yyyy");
                }
                ServiceResponse response = await App.claimService.GetSalesGraph(year);
                if (response != null && response.StatusCode == HttpStatusCode.OK)
                {
                    List<ChartData> chartData = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ChartData>>(response.Content);
                    var entries = new List<ChartEntry>();
                    // Console output only; it does not affect the chart.
                    Console.WriteLine(DateTime.Now.Month);
                    Console.WriteLine(DateTime.Now.Month.ToString("MMM"));
                    var  currentMonth = DateTime.Now.ToString("MMM").ToLower(); ;
                    foreach (var item in chartData.ToList())
                    {
                            var entry = new ChartEntry((float)item.valueClaimed)
                            {
                                Label = item.month,
                                ValueLabel = item.valueClaimed.ToString().Length == 4 ? item.valueClaimed.ToString().Substring(0,1) + "K" : item.valueClaimed.ToString().Length == 5 ? item.valueClaimed.ToString().Substring(0, 2) + "K": 
                                item.valueClaimed.ToString().Length == 6 ? item.valueClaimed.ToString().Substring(0, 1) + "L" : item.valueClaimed.ToString().Length == 7 ? item.valueClaimed.ToString().Substring(0, 2) + "L" : item.valueClaimed.ToString(),
                                Color = item.month.ToLower().IndexOf(currentMonth) == 0 ? SKColor.Parse("#F3A087") : SKColor.Parse("#636363"),
                            };
                            entries.Add(entry);
                        
                    }
                    var barchart = new BarChart
                    {
                        Entries = entries,
                        BackgroundColor = SKColor.Parse("#FDE9D1"),
                        ValueLabelOrientation = Orientation.Horizontal,
                        LabelOrientation = Orientation.Horizontal,
                        LabelTextSize = 30,
                        LabelColor = SKColor.Parse("#636363"),
                    };

                    BarChartValue = barchart;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        });
    }
    /// <summary>
    /// Chooses the chart by SwitchToggle: claimed quantity when true, claimed value through
    /// ToggleGraphData when false. Either way it returns before the chart is rebuilt.
    /// </summary>
    public IObservable<Unit> ExecuteChartDataSet()
    {
        if (SwitchToggle)
        {

            MainThread.BeginInvokeOnMainThread(async () =>
            {
                try
                {

                if (string.IsNullOrEmpty(year))
                {
                    year = DateTime.Now.ToString("yyyy");
                }
                ServiceResponse response = await App.claimService.GetSalesGraph(year);
                if (response != null && response.StatusCode == HttpStatusCode.OK)
                {
                    List<ChartData> chartData = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ChartData>>(response.Content);
                    var entries = new List<ChartEntry>();
                    Console.WriteLine(DateTime.Now.Month);
                    Console.WriteLine(DateTime.Now.Month.ToString("MMM"));
                    var  currentMonth = DateTime.Now.ToString("MMM").ToLower(); ;
                    foreach (var item in chartData.ToList())
                    {
                            // Plots quantityClaimed and uses the same length-based abbreviation as
                            // the value chart; for example, 4321 becomes "4K".
                            var entry = new ChartEntry((float)item.quantityClaimed)
                            {
                                Label = item.month,
                                ValueLabel = item.quantityClaimed.ToString().Length == 4 ? item.quantityClaimed.ToString().Substring(0,1) + "K" : item.quantityClaimed.ToString().Length == 5 ? item.quantityClaimed.ToString().Substring(0,2) + "K" :
                                item.quantityClaimed.ToString().Length == 6 ? item.quantityClaimed.ToString().Substring(0, 1) + "L" : item.quantityClaimed.ToString().Length == 7 ? item.quantityClaimed.ToString().Substring(0, 2) + "L" : item.quantityClaimed.ToString(),
                                Color = item.month.ToLower().IndexOf(currentMonth) == 0 ? SKColor.Parse("#F3A087") : SKColor.Parse("#636363"),  
                            };
                            entries.Add(entry);
                        
                    }
                    var barchart = new BarChart
                    {
                        Entries = entries,
                        BackgroundColor = SKColor.Parse("#FDE9D1"),
                        ValueLabelOrientation = Orientation.Horizontal,
                        LabelOrientation = Orientation.Horizontal,
                        LabelTextSize = 30,
                        LabelColor = SKColor.Parse("#636363"),
                    };

                    BarChartValue = barchart;
                }
                }
                catch (Exception ex)
                {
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
    /// to select a single sales claim
    /// </summary>
    /// <param name="selectedSalesClaim"></param>
    public void ExecuteTheClaimCheckedCommand(ItemSalesData selectedSalesClaim)
    {
        try
        {
            // Runs on the main thread because it changes bound properties and items shown in the
            // list.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                SelectedClaim = selectedSalesClaim;
                // Both flags are recomputed over every sale in every group, so they end true only
                // when some sale in the list qualifies.
                ShowClaimButton = IsClaimBtnEnabled = false;
                ListUnClaimedSalesData.ToList().ForEach(x => x.ToList().ForEach(y =>
                {
                    // Only the sale with a matching saleId is toggled. Its group counts as ticked
                    // only when all of its items are ticked; for example, 2 of 3 ticked leaves the
                    // group unticked and shows "Selected 2".
                    if (y.saleId == selectedSalesClaim.saleId)
                    {
                        y.isChecked = !y.isChecked;
                        y.isUnChecked = !y.isUnChecked;
                        var selectedClaims = x.ToList().Where(z => z.isChecked == true).ToList();
                        var noOfItem = x.ToList().Count();

                        x.isChecked = noOfItem == selectedClaims.Count;
                        x.isUnChecked = !x.isChecked;
                        x.selectedClaimCount = "Selected " + selectedClaims.Count;
                    }


                    // These checks run for every sale, not only the toggled one.
                    if (y.isChecked == true)
                    {
                        ShowClaimButton = true;
                    }
                    if (y.canBeClaimed)
                    {
                        if (IsResolvingAudience == false)
                        {
                            IsClaimBtnEnabled = true;
                        }
                    }
                }));

                // The same swap through an empty list as in the group command forces the bound
                // list to refresh.
                var list = ListUnClaimedSalesData;
                ListUnClaimedSalesData = new List<ListSalesClaimData>();
                ListUnClaimedSalesData = list;
            });
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    /// <summary>
    /// call for the unclaim tab
    /// </summary>
    /// <returns></returns>
    private IObservable<Unit> ExecuteTheTabUnClaimedCommand()
    {
        // Marks the unclaimed tab as active and the claimed tab as inactive.
        ShowClaimedTab = ShowUnClaimedTabNormalText = false;
        ShowUnClaimedTab = ShowClaimedTabNormalText = true;
        // The count shown comes from the totalCount of the first unclaimed group; with no groups
        // it falls back to zero.
        if (ListUnClaimedSalesData.Count > 0)
        {
            TotalCount = "Sales (" + ListUnClaimedSalesData[0].totalCount.ToString() + ")";
            if (SelectedClaim != null)
            {
                // Shows the claim button again if the last sale toggled on its own is still
                // ticked.
                if (SelectedClaim.isChecked.Value)
                {
                    ShowClaimButton = true;
                }
            }
        }
        else
        {
            TotalCount = "Sales (0)";
        }
        return Observable.Return(Unit.Default);
    }
  
  
    /// <summary>
    /// call for changing the year of the graph
    /// </summary>
    /// <param name="selectedItem"></param>
    public async void SelectedLanguageCommand(string selectedItem)
    {
        try
        {
            year = selectedItem;
            // The argument is passed on, so the graph request uses the chosen year even though the
            // property was just set.
            GetSalesBarGraph(selectedItem);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }
    /// <summary>
    /// Tab Claimed btn
    /// </summary>
    /// <returns></returns>
    private IObservable<Unit> ExecuteTheTabClaimedCommand()
    {
        // The claim button is hidden while the claimed tab is shown.
        ShowClaimedTabNormalText = ShowClaimButton = false;
        ShowUnClaimedTab = false;
        ShowUnClaimedTabNormalText = true;
        ShowClaimedTab = true;
        // As on the unclaimed tab, the count comes from the first group's totalCount, here from
        // the claimed groups.
        if (ListSalesData.Count > 0)
        {
            TotalCount = "Sales (" + ListSalesData[0].totalCount.ToString() + ")";
        }
        else
        {
            TotalCount = "Sales (0)";
        }

        return Observable.Return(Unit.Default);
    }
}
