/*
 * Runs a coupon-claim screen. The user builds a pending list of coupon codes, submits them as one
 * claim, and then sends dealer and product details to show an earned-points popup. The constructor
 * starts loading today's claim history into CouponClaimResult on the main thread, wires the
 * reactive commands, and reports their exceptions to Sentry. A successful submission appends its
 * codes to the shared AppConstants.ApiUrl.couponCodesList. ExecuteShowEarnedPointsCommand sends
 * that list with the dealer data and clears it on success, so at least one submission must succeed
 * before that step has codes to send.
 */
using Acr.UserDialogs;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.DependencyServices;
using ALNERIO.Achievo.Models;
using static ALNERIO.Achievo.Models.Claim;
using static ALNERIO.Achievo.Models.InvoiceSubsmissionRequestModel;
using ALNERIO.Achievo.Service.Services.Networking;
using ALNERIO.Achievo.Views;
using Newtonsoft.Json;
using ReactiveUI;
using System.Collections.ObjectModel;
using System.Net;
using System.Reactive;
using System.Reactive.Linq;
using Mopups.Pages;
using Mopups.Services;
using ZXing.Net.Maui;

namespace ALNERIO.Achievo.ViewModels
{
    public class ScanCouponPageViewModel : ReactiveObject
    {
        private string _BtnSubmit;
        public string BtnSubmit
        {
            get
            {
                return _BtnSubmit;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _BtnSubmit, value);
            }
        }

        private string _TitleText;
        public string TitleText
        {
            get
            {
                return _TitleText;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _TitleText, value);
            }
        }

        private string _DoneBtn;
        public string DoneBtn
        {
            get
            {
                return _DoneBtn;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _DoneBtn, value);
            }
        }

        private string _EntryCouponButton;

        public string EntryCouponButton
        {
            get
            {
                return _EntryCouponButton;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref this._EntryCouponButton, value);
            }
        }

        private string _EnterCodeTitle;
        public string EnterCodeTitle
        {
            get
            {
                return _EnterCodeTitle;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref this._EnterCodeTitle, value);
            }
        }

        private string _ScanTitle;
        public string ScanTitle
        {
            get
            {
                return _ScanTitle;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref this._ScanTitle, value);
            }
        }

        private string _AddedCodeText;
        public string AddedCodeText
        {
            get
            {
                return _AddedCodeText;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref this._AddedCodeText, value);
            }
        }

        private string _ScanTabTextActive;
        public string ScanTabTextActive
        {
            get
            {
                return _ScanTabTextActive;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref this._ScanTabTextActive, value);
            }
        }

        private string _ScanTabInactive;
        public string ScanTabInactive
        {
            get
            {
                return _ScanTabInactive;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref this._ScanTabInactive, value);
            }
        }

        private string _EnterCodeTabTextActive;
        public string EnterCodeTabTextActive
        {
            get
            {
                return _EnterCodeTabTextActive;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref this._EnterCodeTabTextActive, value);
            }
        }

        private string _EnterCodeTabTextInactive;

        public string EnterCodeTabTextInactive
        {
            get
            {
                return _EnterCodeTabTextInactive;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref this._EnterCodeTabTextInactive, value);
            }
        }



        /// <summary>
        /// Set true after an add leaves the pending list non-empty or after a failed submission;
        /// set false when removals empty the list or a submission returns claim results.
        /// </summary>
        private bool isSubmitBtnVisible;

        public bool IsSubmitBtnVisible
        {
            get { return isSubmitBtnVisible; }
            set
            {
                this.RaiseAndSetIfChanged(ref isSubmitBtnVisible, value);
            }
        }

        /// <summary>
        /// Cleared at the start of a submission and again on success; set back to true only after
        /// an add or a failed request, so the user can retry.
        /// </summary>
        private bool enableSubmitButton;

        public bool EnableSubmitButton
        {
            get { return enableSubmitButton; }
            set
            {
                this.RaiseAndSetIfChanged(ref enableSubmitButton, value);
            }
        }

        /// <summary>
        /// Set true by ExecuteCouponSubmissionCommand and cleared in the finally block of the
        /// queued submission work.
        /// </summary>
        private bool isLoaderVisible;

        public bool IsLoaderVisible
        {
            get { return isLoaderVisible; }
            set
            {
                this.RaiseAndSetIfChanged(ref isLoaderVisible, value);
            }
        }

        /// <summary>
        /// The constructor starts both sections expanded (Expand flags true, Collapse flags false).
        /// </summary>
        private bool expandScanVisible;

        public bool ExpandScanVisible
        {
            get { return expandScanVisible; }
            set
            {
                this.RaiseAndSetIfChanged(ref expandScanVisible, value);
            }
        }

        private bool collapseScanVisible;

        public bool CollapseScanVisible
        {
            get { return collapseScanVisible; }
            set
            {
                this.RaiseAndSetIfChanged(ref collapseScanVisible, value);
            }
        }

        private bool expandCouponVisible;

        public bool ExpandCouponVisible
        {
            get { return expandCouponVisible; }
            set
            {
                this.RaiseAndSetIfChanged(ref expandCouponVisible, value);
            }
        }

        private bool collapseCouponVisible;
        public bool CollapseCouponVisible
        {
            get { return collapseCouponVisible; }
            set
            {
                this.RaiseAndSetIfChanged(ref collapseCouponVisible, value);
            }
        }

        /// <summary>
        /// Holds the status of the last claim result processed in the most recent submission, and
        /// is passed to the earned-points popup.
        /// </summary>
        private string status;

        public string Status
        {
            get { return status; }
            set { this.RaiseAndSetIfChanged(ref status, value); }
        }

        private string couponCode;
        public string CouponCode
        {
            get { return couponCode; }
            set { this.RaiseAndSetIfChanged(ref couponCode, value); }
        }

        /// <summary>
        /// Accumulates points across every successful submission on this screen and is never reset
        /// here. From 0, results worth 5 and 10 give 15, and a later batch worth 3 gives 18.
        /// </summary>
        private int totalEarnedPoints;

        public int TotalEarnedPoints
        {
            get { return totalEarnedPoints; }
            set { this.RaiseAndSetIfChanged(ref totalEarnedPoints, value); }
        }

        /// <summary>
        /// Pending codes not yet submitted. After a successful submission the property gets a new
        /// empty collection rather than being cleared, so bindings must follow the property and not
        /// hold the old instance.
        /// </summary>
        private ObservableCollection<CouponCode> couponCodeList;
        public ObservableCollection<CouponCode> CouponCodeList
        {
            get { return couponCodeList; }
            set { this.RaiseAndSetIfChanged(ref couponCodeList, value); }
        }

        /// <summary>
        /// Derived from the pending count: Count * 50 on add (3 codes give 150), half the screen
        /// height once more than 5 codes exist, and Count * 70 after a removal.
        /// </summary>
        private double couponCodeListHeight;

        public double CouponCodeListHeight
        {
            get { return couponCodeListHeight; }
            set { this.RaiseAndSetIfChanged(ref couponCodeListHeight, value); }
        }

        /// <summary>
        /// Claim history loaded at start plus results from this session's submissions. New results
        /// are inserted at index 0, so the latest appear first.
        /// </summary>
        private ObservableCollection<ClaimResult> couponClaimResult;

        public ObservableCollection<ClaimResult> CouponClaimResult
        {
            get { return couponClaimResult; }
            set { this.RaiseAndSetIfChanged(ref couponClaimResult, value); }
        }
        
        /// <summary>
        /// Becomes true only after a submission returns HTTP 200. It is cleared on failure, while a
        /// request is in flight, and when the earned-points popup is pushed.
        /// </summary>
        private bool doneBtnEnable;
        public bool DoneBtnEnable
        {
            get { return doneBtnEnable; }
            set { 
                this.RaiseAndSetIfChanged(ref doneBtnEnable, value);
            }
        }
        private bool enablePage = true;
        public bool EnablePage
        {
            get { return enablePage; }
            set { this.RaiseAndSetIfChanged(ref enablePage, value); }
        }

        /// <summary>
        /// The scan tab is shown first; the two tab flags are always switched together by the tab
        /// commands.
        /// </summary>
        private bool showScanTab = true;
        public bool ShowScanTab
        {
            get { return showScanTab; }
            set
            {
                this.RaiseAndSetIfChanged(ref showScanTab, value);
            }
        }

        private bool showEnterCodeTab;
        public bool ShowEnterCodeTab
        {
            get { return showEnterCodeTab; }
            set { this.RaiseAndSetIfChanged(ref showEnterCodeTab, value); }
        }

        public ReactiveCommand<Unit, Unit> BackButtonCommand { get; set; }
        public Command CouponSubmissionCommand { get; set; }
        public ReactiveCommand<Unit, Unit> ShowEarnedPointsCommand { get; set; }
        /// <summary>
        /// A new GUID for each view-model instance.
        /// </summary>
        public string ReferenceId { get; set; }
        public ReactiveCommand<Unit, Unit> TheScanTabClicked { get; internal set; }
        public ReactiveCommand<Unit, Unit> AddCouponCodeCommand { get; internal set; }
        /// <summary>
        /// Every code added since the last successful submission. IsDuplicateCouponCode checks
        /// against it, and RemoveCouponCode does not take codes out of it.
        /// </summary>
        public ObservableCollection<string> AllCouponCode = new ObservableCollection<string>();
        public ReactiveCommand<Unit, Unit> TheEnterCodeTabClicked { get; internal set; }
        /// <summary>
        /// The dealer, product, thickness and product text are stored only to be passed to
        /// SubmitDealerInfo in ExecuteShowEarnedPointsCommand.
        /// </summary>
        public Dealers dealerInfo { get; set; }
        public Products Product { get; set; }
        public string productInfo { get; set; }
        public Products Thickness { get; set; }
        /// <summary>
        /// thickness is optional and stays null when not given; it is forwarded as is to the dealer
        /// submission.
        /// </summary>
        public ScanCouponPageViewModel(Dealers dealersinfos, string productinfos, Products product, Products thickness = null)
        {
            dealerInfo = dealersinfos;
            productInfo = productinfos;
            Product = product;
            Thickness = thickness;
            this.IsLoaderVisible = false;
            this.ExpandScanVisible = this.ExpandCouponVisible = true;
            this.CollapseScanVisible = this.CollapseCouponVisible = false;
            this.DoneBtnEnable = false;
            this.Status = string.Empty;
            this.CouponCodeListHeight = 0;
            this.TotalEarnedPoints = 0;
            this.ReferenceId = Guid.NewGuid().ToString();
            this.CouponCodeList = new ObservableCollection<CouponCode>();
            this.CouponClaimResult = new ObservableCollection<ClaimResult>();
            // Resets the shared static list, so codes claimed on an earlier instance of this
            // screen are not sent with this screen's dealer submission.
            AppConstants.ApiUrl.couponCodesList = new List<string>();

            // Not awaited, so the constructor returns before the history arrives; results are
            // added to CouponClaimResult later, on the main thread.
            MainThread.InvokeOnMainThreadAsync(async () =>
            {
                try
                {
                    UserDialogs.Instance.ShowLoading("loading");
                    // Mutates the shared static search filter: first page, 10 items, claimedDate
                    // set to the local date followed by the literal T00:00:00Z, which limits
                    // history to today.
                    AppConstants.Settings.SearchFilter.itemsPerPage = 10;
                    AppConstants.Settings.SearchFilter.pageNumber = 1;
                    AppConstants.Settings.SearchFilter.claimedDate = DateTime.Now.ToString("yyyy-MM-dd'T'00:00:00'Z'");
                    var responseString = await App.claimService.GetCouponClaimHistory(AppConstants.Settings.SearchFilter);

                    // When the response is the offline marker, the screen shows a toast and goes
                    // back. The finally block still hides the loading dialog after this early
                    // return.
                    if (NetworkConnector.CheckForOfflineData(responseString.Content))
                    {
                        DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.NoOffLineCachedCoupon);
                        NetworkConnector.NavigateToPreviousPage();
                        return;
                    }

                    var responseData = JsonConvert.DeserializeObject<ClaimCouponHistoryList>(responseString.Content);

                    // The null-conditional makes a null items list compare as false, so no history
                    // is added. Otherwise entries are sorted newest first and mapped to
                    // ClaimResult, with couponCode becoming couponId.
                    if (responseData.items?.Count > 0)
                    {
                        responseData.items = responseData.items.OrderByDescending(x => x.claimedDate).ToList();

                        foreach (CouponClaimHistory item in responseData.items.ToList())
                        {
                            var coup = new ClaimResult();
                            coup.couponId = item.couponCode;
                            coup.status = item.status;
                            coup.points = item.points;
                            CouponClaimResult.Add(coup);
                        }
                    }

                }
                catch (Exception ex)
                {
                    UserDialogs.Instance.HideLoading();
                }
                finally
                {
                    UserDialogs.Instance.HideLoading();
                }
            });

            // Each command wraps an Execute method and ignores the observable it returns.
            // AddCouponCodeCommand gets no ThrownExceptions subscription; its method catches its
            // own exceptions.
            this.BackButtonCommand = ReactiveCommand.Create(() => { this.ExecuteBackCommand(); });
            this.AddCouponCodeCommand = ReactiveCommand.Create(() => { this.ExecuteAddCouponCodeCommand(); });
            this.ShowEarnedPointsCommand = ReactiveCommand.Create(() => { this.ExecuteShowEarnedPointsCommand(); });
            this.TheScanTabClicked = ReactiveCommand.Create(() => { ExecuteTheScanTabClickedCommand(); });
            this.TheEnterCodeTabClicked = ReactiveCommand.Create(() => { ExecuteTheEnterCodeTabClickedCommand(); });
            this.BackButtonCommand.ThrownExceptions.Subscribe(ex => Sentry.SentrySdk.CaptureException(ex));
            this.ShowEarnedPointsCommand.ThrownExceptions.Subscribe(ex => Sentry.SentrySdk.CaptureException(ex));
            this.TheScanTabClicked.ThrownExceptions.Subscribe(ex => Sentry.SentrySdk.CaptureException(ex));
            this.TheEnterCodeTabClicked.ThrownExceptions.Subscribe(ex => Sentry.SentrySdk.CaptureException(ex));
        }

        /// <summary>
        /// Sets both tab flags inside one main-thread callback so the view never shows both tabs or
        /// neither; the scan handler below mirrors it.
        /// </summary>
        private IObservable<Unit> ExecuteTheEnterCodeTabClickedCommand()
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                this.ShowScanTab = false;
                this.ShowEnterCodeTab = true;
            });
            return Observable.Return(Unit.Default);
        }
        private IObservable<Unit> ExecuteTheScanTabClickedCommand()
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                this.ShowEnterCodeTab = false;
                this.ShowScanTab = true;
            });
            return Observable.Return(Unit.Default);
        }

        /// <summary>
        /// Entry point for submitting the pending list. An empty or null list only shows a toast.
        /// Otherwise the Coupon strings are projected and handed to ExecuteCouponSubmission, which
        /// queues its work and returns at once.
        /// </summary>
        public void ExecuteCouponSubmissionCommand()
        {
            try
            {
                EnableSubmitButton = false;
                this.IsLoaderVisible = true;
                if (this.CouponCodeList == null || this.CouponCodeList.Count == 0)
                {
                    EnableSubmitButton = false;
                    DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.AddOneCouponCode);

                }
                else
                {
                    EnableSubmitButton = false;
                    List<string> couponCodes = this.CouponCodeList.Select(c => c.Coupon).ToList();
                    ExecuteCouponSubmission(couponCodes);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        /// <summary>
        /// Uses exact, case-sensitive string equality, so codes differing only in letter case are
        /// both accepted.
        /// </summary>
        private bool IsDuplicateCouponCode(string text)
        {
            return AllCouponCode.Any(x => x == text);
        }
        /// <summary>
        /// Guards run in order: the 10-code limit (Count &lt; 10 admits the 10th code), then an
        /// empty entry, which is ignored without a message, then duplicates. After any branch, the
        /// submit button is shown and enabled whenever the pending list is non-empty, even if this
        /// add was rejected.
        /// </summary>
        private IObservable<Unit> ExecuteAddCouponCodeCommand()
        {
            try
            {
                if (this.CouponCodeList.Count < 10)
                {
                    if (!string.IsNullOrEmpty(CouponCode))
                    {
                        if (!IsDuplicateCouponCode(CouponCode))
                        {
                            this.CouponCodeList.Add(new CouponCode { Coupon = this.CouponCode });
                            AllCouponCode.Add(CouponCode);
                            // Clears the entry so the next code can be typed straight away.
                            this.CouponCode = string.Empty;
                            this.CouponCodeListHeight = this.CouponCodeList.Count * 50;

                            if (this.CouponCodeList.Count > 5)
                            {
                                // Converts raw pixels to device-independent units. A 2400-pixel
                                // display at density 3 gives 800, so the list height becomes 400.
                                var height = DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density;
                                this.CouponCodeListHeight = height * 0.5;
                            }
                        }
                        else
                        {
                            DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.DuplicateCouponCode);
                        }
                    }
                }
                else
                {
                    DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.MaxEightCouponClaim);
                }
                if (this.CouponCodeList?.Count() > 0)
                {
                    IsSubmitBtnVisible = EnableSubmitButton = true;
                }
            }
            catch (Exception)
            {
            }
            return Observable.Return(Unit.Default);
        }

        /// <summary>
        /// Pops the current page from the main page's navigation stack on the UI thread.
        /// </summary>
        private IObservable<Unit> ExecuteBackCommand()
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await Application.Current.MainPage.Navigation.PopAsync();
            });
            return Observable.Return(Unit.Default);
        }

        /// <summary>
        /// Removes the row from the pending list only; the code stays in AllCouponCode, so adding
        /// it again is reported as a duplicate until a submission succeeds. Rows count 70 each
        /// here, so 2 remaining codes give 140; an empty list hides the submit button.
        /// </summary>
        internal async void RemoveCouponCode(CouponCode couponcode)
        {
            if (couponcode != null)
            {
                if (this.CouponCodeList?.Count > 0)
                {
                    this.CouponCodeList.Remove(couponcode);
                }
            }

            if (this.CouponCodeList.Count > 0)
            {
                this.CouponCodeListHeight = this.CouponCodeList.Count * 70;
            }
            else
            {
                this.CouponCodeListHeight = 0;
                IsSubmitBtnVisible = false;
            }
        }

        /// <summary>
        /// Queues the request on the main thread and returns before it completes; the outer try
        /// only covers queuing.
        /// </summary>
        public void ExecuteCouponSubmission(List<string> couponCodes)
        {
            try
            {
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                    UserDialogs.Instance.ShowLoading("Processing Please Wait...");
                    EnablePage = true;

                    if (couponCodes != null && couponCodes.Count > 0)
                    {
                        CouponSubmissionRequest data = new CouponSubmissionRequest();

                        // isWeb is sent as the string "false", not as a boolean.
                        data.coupons = couponCodes;
                        data.isWeb = "false";
                        var code = await SecureStorage.GetAsync(AppStrings.Appcode);

                        DoneBtnEnable = false;
                        
                        var response = await App.claimService.SubmitClaim(data);

                        // Success means a non-null response with HTTP 200; any other status is
                        // treated as failure.
                        if (response != null && response.StatusCode == HttpStatusCode.OK)
                        {
                            // Codes go into the shared list only after the claim request succeeds.
                            foreach (var item in couponCodes)
                            {
                                AppConstants.ApiUrl.couponCodesList.Add(item);
                            }

                            // When claimResult is null, the pending list and duplicate set are
                            // kept, but the Done button is still enabled and the success toast
                            // still shows.
                            var claimresult = JsonConvert.DeserializeObject<ClaimResulSet>(response.Content).claimResult;

                            if (claimresult != null)
                            {
                                // Each result is inserted at index 0, so a response of A(5), B(10)
                                // shows B above A. Status ends as B's status, and the total grows
                                // by 15.
                                foreach (ClaimResult item in claimresult.ToList())
                                {
                                    CouponClaimResult.Insert(0, item);
                                    this.Status = item.status;
                                    this.TotalEarnedPoints = this.TotalEarnedPoints + item.points;
                                }

                                IsSubmitBtnVisible = false;
                                // New empty collections replace the pending list and duplicate set
                                // rather than clearing the old ones.
                                CouponCodeList = new ObservableCollection<CouponCode>();
                                CouponCodeListHeight = 0;
                                AllCouponCode = new ObservableCollection<string>();
                            }

                            DoneBtnEnable = true;
                            EnableSubmitButton = false;
                            DependencyService.Get<IToast>().ShowToastMsg("Coupon Added Successfully");
                        }
                        else
                        {
                            // On failure the codes stay pending and are not added to the shared
                            // list, and the submit button is re-enabled so the same list can be
                            // retried.
                            IsSubmitBtnVisible = EnableSubmitButton = true;
                            DoneBtnEnable = false;
                            DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.SomethingWentWrong);
                        }
                    }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                    }
                    finally
                    {
                    this.IsLoaderVisible = false;
                    UserDialogs.Instance.HideLoading();
                    }
                });
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Removes a result from the displayed list only; TotalEarnedPoints and the shared code
        /// list are unchanged and no request is made.
        /// </summary>
        internal void RemoveClaimedCoupon(ClaimResult cliamedcoupon)
        {
            if (this.CouponClaimResult != null)
            {
                if (this.CouponClaimResult?.Count > 0)
                {
                    this.CouponClaimResult.Remove(cliamedcoupon);
                }
            }
        }
        /// <summary>
        /// Sends the dealer, product, thickness and product text together with every code claimed
        /// since the shared list was last reset, then shows the points popup on success.
        /// </summary>
        private IObservable<Unit> ExecuteShowEarnedPointsCommand()
        {
            MainThread.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        var response = await App.claimService.SubmitDealerInfo(this.dealerInfo, this.Product, this.Thickness, productInfo, AppConstants.ApiUrl.couponCodesList);

                        // Success needs non-null content, HTTP 200 and a body containing "success"
                        // in any letter case.
                        if (response.Content != null && response.StatusCode == HttpStatusCode.OK && response.Content.ToLower().Contains("success"))
                        {
                            // Clears the shared list, so the same codes are not sent again with a
                            // later dealer submission.
                            AppConstants.ApiUrl.couponCodesList = new List<string>();
                            EarnedPointsShowPopup fpPopup = new EarnedPointsShowPopup(TotalEarnedPoints, Status);
                            // A popup is pushed only when none whose ToString contains
                            // "EarnedPointsShowPopup" is already on the stack, so repeated taps do
                            // not stack popups.
                            if (MopupService.Instance.PopupStack.Where(w => w.ToString().Contains("EarnedPointsShowPopup")).FirstOrDefault() == null)
                            {
                                try
                                {
                                    this.DoneBtnEnable = false;
                                    AllCouponCode = new ObservableCollection<string>();
                                    // The push runs on a thread-pool task that is not awaited, so
                                    // this method continues before the popup appears.
                                    _ = Task.Run(async () =>
                                    {
                                        await MopupService.Instance.PushAsync(fpPopup);
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex);
                                }
                            }
                        }
                        else
                        {
                            // A 400 response is parsed as DealerRes and its message is shown in an
                            // alert; any other failure shows a generic toast.
                            if (response.StatusCode == HttpStatusCode.BadRequest)
                            {
                                var data = JsonConvert.DeserializeObject<DealerRes>(response.Content);
                                UserDialogs.Instance.Alert(data.message);
                            }
                            else
                            {
                                UserDialogs.Instance.Toast("Coupon Submission is Failed");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                    }
                });
                return Observable.Return(Unit.Default);
        }
    }
}
