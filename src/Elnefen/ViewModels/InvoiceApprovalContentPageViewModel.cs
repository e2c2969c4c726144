/*
 * Loads invoice claims awaiting approval for one claim configuration and shapes them for a
 * date-grouped list page with totals. The constructor stores the configuration id and starts
 * GetInvoiceClaimApprovalList. That method posts work to the main thread, fetches the summary
 * through the claim service, deserializes it into ListInvoiceHistory and passes its items to
 * GetDataByDate. GetDataByDate merges line items that share an invoice number into one
 * InvoiceHistory, then publishes InvoiceApprovalList, the date-grouped ListOfInvoice and the
 * claimed total. The lookup methods read those published results, so they find nothing until a
 * load has completed.
 */
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.DependencyServices;
using static ALNERIO.Achievo.Models.Claim;
using ALNERIO.Achievo.Service.Services;
using ALNERIO.Achievo.Service.Services.Networking;
using ALNERIO.Achievo.Util;
using Microcharts;
using Newtonsoft.Json;
using ReactiveUI;
using Sentry;
using System.Globalization;
using System.Reactive;
using System.Reactive.Linq;

namespace ALNERIO.Achievo.ViewModels
{
    public class InvoiceApprovalContentPageViewModel : ReactiveObject
    {
        /// <summary>
        /// Set in the constructor from the Url of the menu entry whose MenuType is
        /// invoiceClaimHistory; it stays empty when the menu list is null or has no such entry.
        /// </summary>
        public string InvoiceHistoryGUID = string.Empty;
        private HtmlWebViewSource source;
        public HtmlWebViewSource Source
        {
            get => source;
            set => this.RaiseAndSetIfChanged(ref source, value);
        }
        private string claimedInvoiceCurrency = string.Empty;
        public string ClaimedInvoiceCurrency
        {
            get { return claimedInvoiceCurrency; }
            set { this.RaiseAndSetIfChanged(ref claimedInvoiceCurrency, value); }
        }
        private string claimConfigID = string.Empty;
        public string ClaimConfigID
        {
            get { return claimConfigID; }
            set { this.RaiseAndSetIfChanged(ref claimConfigID, value); }
        }
        private double claimedInvoice;
        public double ClaimedInvoice
        {
            get { return claimedInvoice; }
            set { this.RaiseAndSetIfChanged(ref claimedInvoice, value); }
        }
        /// <summary>
        /// Flat list of merged invoices from the last GetDataByDate run;
        /// GetInvoiceClaimApprovalList reads its Count to set NoRecordMessage.
        /// </summary>
        private List<InvoiceHistory> invoiceApprovalList;
        public List<InvoiceHistory> InvoiceApprovalList
        {
            get { return invoiceApprovalList; }
            set { this.RaiseAndSetIfChanged(ref invoiceApprovalList, value); }
        }
        /// <summary>
        /// Holds the same merged invoices as InvoiceApprovalList, grouped by claimed day;
        /// listviewCheckBoxProduct and listviewProduct search across all of its groups.
        /// </summary>
        private List<InvoiceHistoryList> lstInvoice;
        public List<InvoiceHistoryList> ListOfInvoice
        {
            get { return lstInvoice; }
            set { this.RaiseAndSetIfChanged(ref lstInvoice, value); }
        }
        /// <summary>
        /// Raw deserialized response from the last successful load; ListView searches its unmerged
        /// items, unlike the other lookups.
        /// </summary>
        public InvoiceClaimHistoryModel ListInvoiceHistory = new InvoiceClaimHistoryModel();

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

        public ReactiveCommand<Unit, Unit> TheBackBtnCommand { get; }
        public InvoiceApprovalContentPageViewModel(string guidClaimApprovalConfigId)
        {
            try
            {

                //menu function
                var menu = Constants.Data.MenuList?.Where(x => x.MenuType.Equals("invoiceClaimHistory")).FirstOrDefault();
                InvoiceHistoryGUID = menu != null ? StringUtil.ExtractGuid(menu.Url) : string.Empty;

                ClaimConfigID = guidClaimApprovalConfigId;
                // The load is only queued on the main thread, so the constructor carries on and
                // sets the flag below before the data arrives; the loaded result later overwrites
                // that flag.
                GetInvoiceClaimApprovalList("");
                NoRecordMessage = false;
                TheBackBtnCommand = ReactiveCommand.Create(() =>
                {
                    ExecuteTheBackBtnCommand();
                });
                // Exceptions thrown by the command body are sent to Sentry instead of breaking the
                // command; the page pop itself runs later in a posted callback.
                TheBackBtnCommand.ThrownExceptions.Subscribe(ex =>
                {
                    Sentry.SentrySdk.CaptureException(ex);
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// The constructor calls this with an empty filter; passing a lowercase status fragment
        /// narrows the shaped lists through GetDataByDate.
        /// </summary>
        public void GetInvoiceClaimApprovalList(string filterValue)
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    var response = await App.claimService.GetInoviceClaimApprovalSummary(ClaimConfigID);
                    // When the response is offline cached content, the user is told and sent back
                    // before any status check.
                    if (NetworkConnector.CheckForOfflineData(response.Content))
                    {
                        DependencyService.Get<IToast>().ShowToastMsg("The requested page has no offline cached to show in offline mode!");
                        NetworkConnector.NavigateToPreviousPage();
                        return;
                    }
                    // Any other status skips the rebuild, so the lists from the previous load stay
                    // in place.
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        try
                        {
                            ListInvoiceHistory = JsonConvert.DeserializeObject<InvoiceClaimHistoryModel>(response.Content);
                            GetDataByDate(ListInvoiceHistory.items, filterValue);
                        }
                        catch (Exception ex)
                        {
                            // A failure to parse or shape the data shows its message and returns
                            // before NoRecordMessage is updated.
                            DependencyService.Get<IToast>().ShowToastMsg(ex.Message);
                            return;
                        }
                    }
                    NoRecordMessage = InvoiceApprovalList.Count == 0;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            });
        }
        public InvoiceHistory listviewCheckBoxProduct(string classId)
        {
            try
            {
                // When no line item matches, First throws. The catch then
                // returns a blank InvoiceHistory instead of null.
                return ListOfInvoice.SelectMany(x => x).First(b => b.ProductList.Any(a => a.lineItemID == classId));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return new InvoiceHistory();
            }
        }
        public InvoiceHistory listviewProduct(string classId)
        {
            try
            {
                // This returns the first invoice that holds the id. When
                // nothing matches, it falls back to a blank InvoiceHistory.
                return ListOfInvoice.SelectMany(x => x).First(a => a.invoiceId == classId);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return new InvoiceHistory();
            }
        }
        public InvoiceHistory ListView(string classId)
        {
            try
            {
                // Returns null when no item has the id; the blank InvoiceHistory comes back only
                // if the search itself throws, such as before any load.
                return ListInvoiceHistory.items.Where(x => x.invoiceId == classId).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return new InvoiceHistory();
            }
        }
        public List<InvoiceHistoryList> GetDataByDate(List<InvoiceHistory> items, string filterValue)
        {
            List<InvoiceHistory> CombineInvoice = new List<InvoiceHistory>();
            try
            {
                // An unknown culture name throws here, and the catch then leaves every published
                // property unchanged.
                CultureInfo ci = new CultureInfo(Models.Global.userdata.culture);
                NumberFormatInfo clv = new NumberFormatInfo();
                clv.CurrencyGroupSeparator = ",";
                clv.CurrencySymbol = "₹";
                foreach (var item in items.ToList())
                {
                    // An empty filter keeps every item and a null filter keeps none. The status is
                    // lowercased but the filter is not, so status Pending matches pend but not
                    // Pend.
                    if (filterValue == "" || (filterValue != null && item.status.ToLower().IndexOf(filterValue) != -1))
                    {
                        Models.Claim.InvoiceApprovalList invoice = new Models.Claim.InvoiceApprovalList();
                        InvoiceHistory a = new InvoiceHistory();
                        // Searches the full items list, so it gathers every line item with this
                        // invoice number, including lines the filter would drop.
                        var dataInvoice = items.Where(c => c.invoiceNumber == item.invoiceNumber).ToList();
                        invoice.invoiceNumber = item.invoiceNumber;
                        // The first item seen for an invoice number builds its entry. Later items
                        // with the same number fail the CombineInvoice check and are skipped, so
                        // each invoice appears once.
                        if (!CombineInvoice.Any(i => i.invoiceNumber == item.invoiceNumber) && dataInvoice.Count > 1)
                        {
                            foreach (var i in dataInvoice.ToList())
                            {
                                a.IsMultipleProduct = true;
                                if (a.IsMultipleProduct == true)
                                {
                                    a.IsSingleProduct = false;
                                    a.isSingleVisible = false;
                                }
                                if (a.ProductList == null) { a.ProductList = new List<InvoiceProduct>(); }
                                InvoiceProduct product = new InvoiceProduct();
                                product.DisplayInvoiceNo = "Invoice #" + item.invoiceNumber;
                                product.ProductName = i.sku;
                                product.status = i.status;
                                product.value = i.value;
                                product.valueInCurrency = string.Format(clv, "₹0", i.value);
                                product.valueInCurrency = i.value.ToString("₹0", ci);
                                product.quantity = i.quantity;
                                product.dateOfSale = i.dateOfSale;
                                product.claimedDate = i.claimedDate;
                                product.rejectReason = i.rejectReason;
                                var value = Convert.ToInt32(product.value);
                                var quantity = Convert.ToInt32(product.quantity);
                                product.valueInCurrency = string.Format(clv, "₹0", i.value);
                                // The text finally kept for a line is the rupee sign, the raw
                                // value and /-, so 1200 shows ₹1200/-; the formatted strings set
                                // just before are overwritten.
                                product.valueInCurrency = "₹" + product.value.ToString() + "/-";
                                product.remarks = i.remarks;
                                product.invoiceId = i.invoiceId;
                                product.lineItemID = i.lineItemID;
                                a.ProductList.Add(product);
                                // Across the lines, value adds up plainly while TotalAmt adds
                                // value times quantity: lines of 100 x 2 and 50 x 1 give value 150
                                // and TotalAmt 250.
                                a.value += i.value;
                                // Header fields copy the item that opened the group, so they match
                                // its first line, while the approve and reject flags below are
                                // taken from each line in turn and end with the last line's
                                // values.
                                a.invoiceNumber = item.invoiceNumber;
                                a.actionDate = item.actionDate;
                                a.invoiceId = item.invoiceId;
                                a.lineItemID = item.lineItemID;
                                a.dateOfSale = item.dateOfSale;
                                a.claimedDate = item.claimedDate;
                                a.userName = item.userName;
                                a.status = item.status;
                                var TotalAmount = product.value * product.quantity;
                                a.TotalAmt += TotalAmount;
                                a.disableApprove = i.disableApprove;
                                a.disableReject = i.disableReject;
                                // Height grows by 90 per product: three lines give 270, and one
                                // line gives 90.
                                a.FrameHeightRequest = a.ProductList.Count > 1 ? a.ProductList.Count * 90 : 90;
                            }
                            a.valueInCurrency = string.Format(clv, "₹0", a.value);
                            // The custom format rounds to a whole number, so 1234.6 shows ₹1235,
                            // with no /- suffix, unlike the single-line branch.
                            a.valueInCurrency = a.value.ToString("₹0", ci);
                            CombineInvoice.Add(a);
                        }
                        else if (!CombineInvoice.Any(i => i.invoiceNumber == item.invoiceNumber))
                        {
                            item.IsSingleProduct = true;
                            item.IsMultipleProduct = false;
                            item.isSingleVisible = true;
                            // A single-line invoice reuses the incoming item object itself, so the
                            // flags and product list set here also change that entry in the items
                            // list.
                            a = item;
                            a.ProductList = new List<InvoiceProduct>();
                            InvoiceProduct product = new InvoiceProduct();
                            product.DisplayInvoiceNo = "Invoice #" + item.invoiceNumber;
                            product.ProductName = item.sku;
                            product.status = item.status;
                            product.value = item.value;
                            product.quantity = item.quantity;
                            var value = Convert.ToInt32(product.value);
                            var quantity = Convert.ToInt32(product.quantity);
                            product.valueInCurrency = string.Format(clv, "₹0", item.value);
                            product.valueInCurrency = "₹" + product.value.ToString() + "/-";
                            product.dateOfSale = item.dateOfSale;
                            product.claimedDate = item.claimedDate;
                            product.rejectReason = item.rejectReason;
                            product.remarks = item.remarks;
                            product.invoiceId = item.invoiceId;
                            product.lineItemID = item.lineItemID;
                            a.ProductList.Add(product);
                            a.disableApprove = item.disableApprove;
                            a.disableReject = item.disableReject;
                            a.dateOfSale = item.dateOfSale;
                            a.claimedDate = item.claimedDate;
                            a.lineItemID = item.lineItemID;
                            a.valueInCurrency = string.Format(clv, "₹0", item.value);
                            // Here the rounded, culture-formatted value gets a /- suffix, so 1200
                            // shows ₹1200/-.
                            a.valueInCurrency = item.value.ToString("₹0", ci) + "/-";
                            var TotalAmount = product.value * product.quantity;
                            a.TotalAmt += TotalAmount;
                            CombineInvoice.Add(a);
                        }
                    }
                }
                InvoiceApprovalList = CombineInvoice;
                // Group keys are the day and short month, e.g. 05 Mar, so claims from the same day
                // in different years share a group.
                ListOfInvoice = CombineInvoice.GroupBy(x => x.claimedDate.ToString("dd MMM"))
                .Select(x => new InvoiceHistoryList(x.Key, x.ToList())).ToList();
                // The total sums every item passed in, including the ones the filter left out.
                ClaimedInvoice = items.Sum(x => x.value);
                ClaimedInvoiceCurrency = string.Format(clv, "₹0", ClaimedInvoice);
                ClaimedInvoiceCurrency = ClaimedInvoice.ToString("₹0", ci);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            // Returns ListOfInvoice even after a failure; it then holds whatever the last
            // successful run set.
            return ListOfInvoice;
        }
        private IObservable<Unit> ExecuteTheBackBtnCommand()
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await Application.Current.MainPage.Navigation.PopAsync();
            });
            // Returns at once, before the queued pop has run.
            return Observable.Return(Unit.Default);
        }
    }
}
