/*
 * Runs one performance hub section. It loads translated labels and a monthly sales line chart for
 * the given guid. When component JSON is passed, it fetches that component by type: promotion
 * targets with donut rings, a CMS banner or note, a league leaderboard, or a monthly sales bar
 * chart. It then loads the user's profile picture. The constructor posts all network work to the
 * main thread, and results reach the view through ReactiveUI change notifications. The chart
 * callback and the component callback both write IsLineChartVisible and IsLoaderVisible, so those
 * flags keep the last write. Three handlers cover back navigation, the camera-gated coupon scan
 * and the invoice claim page.
 */
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.DependencyServices;
using ALNERIO.Achievo.Models;
using static ALNERIO.Achievo.Models.hubPageResponse;
using ALNERIO.Achievo.Views;
using Microcharts;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Newtonsoft.Json;
using ReactiveUI;
using Sentry;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using static ALNERIO.Achievo.Models.Global;
using Permissions = Microsoft.Maui.ApplicationModel.Permissions;

namespace ALNERIO.Achievo.ViewModels
{
    /// <summary>
    /// Holds every bindable value of the hub page. Each setter goes through RaiseAndSetIfChanged,
    /// so the view is notified only when a value actually changes.
    /// </summary>
    public class PerformanceHubPageViewModel : ReactiveUI.ReactiveObject
    {
        /// <summary>
        /// Starts true in the constructor and turns false as soon as component JSON is given.
        /// getMonthlyGraph sets it true again on a successful response.
        /// </summary>
        private bool isLineChartVisible;
        /// <summary>
        /// The component callback clears it after any type branch, even an unknown type or a failed
        /// request. getMonthlyGraph clears it only on success.
        /// </summary>
        private bool isLoaderVisible;
        private bool isContentVisible;
        /// <summary>
        /// Whole-number amount from the promotion response, copied into each target to compute its
        /// percentage and remaining amount.
        /// </summary>
        private int achievedAmount;
        private ObservableCollection<ContestTargets> contestTargets;
        private int daysToGo;
        private string endDate;
        /// <summary>
        /// Highest Target among the promotion's targets, not their sum. It only grows, starting
        /// from 0.
        /// </summary>
        private int totalTarget;
        private ImageSource profileImage;
        private bool isTargetVisible;
        /// <summary>
        /// Set instead of IsTargetVisible when the promotion has exactly one target.
        /// </summary>
        private bool isTargetVisibleSingle;
        private bool isEmptyTargetVisible;
        private bool showForTargetVisible;
        /// <summary>
        /// Charts are replaced as whole new objects, so each assignment raises a change for the
        /// bound chart view.
        /// </summary>
        private BarChart barChart;
        private LineChart lineChart;
        private string welcomeNote;
        private string promotionName;
        private string dayNight;
        private ImageSource bannerSrc;
        private ObservableCollection<LeagueItem> leagueItems;
        /// <summary>
        /// Leaderboard height in units: 80 per league item, 0 when there are none.
        /// </summary>
        private int leaderBoardHeight;
        private bool leaderBoardframeVisible;
        private bool monthlyPerformanceVisible;

        /// <summary>
        /// In the promotion branch, one of TargetListHeight and EmptyTargetHeight gets 251 and the
        /// other 0. BannerHeight becomes 200 only after a banner image loads.
        /// </summary>
        private int targetListHeight;
        private int bannerHeight;
        private int emptyTargetHeight;
        /// <summary>
        /// Translated labels filled by getLanguage from the selected culture. They stay null when
        /// no culture matches.
        /// </summary>
        private string _LeaderBoardContentText;
        private string _Achieved;
        private string _HighestTarget;
        private string _DaystoGo;
        private string _Remaining;
        private string _RewardspointsText;
        private string _RewardsPointsTextMultiple;


        /// <summary>
        /// Set to 200 only when monthly sales data builds a bar chart; otherwise it keeps its
        /// default of 0.
        /// </summary>
        private int barChartHeightRequest;
        public string RewardspointsText
        {
            get { return _RewardspointsText; }
            set
            {
                this.RaiseAndSetIfChanged(ref _RewardspointsText, value);
            }
        }
        public string RewardsPointsTextMultiple
        {
            get { return _RewardsPointsTextMultiple; }
            set
            {
                this.RaiseAndSetIfChanged(ref _RewardsPointsTextMultiple, value);
            }
        }
        public string Remaining
        {
            get => _Remaining;
            set
            {
                this.RaiseAndSetIfChanged(ref _Remaining, value);
            }
        }
        public string LeaderBoardContentText
        {
            get => _LeaderBoardContentText;
            set
            {
                this.RaiseAndSetIfChanged(ref _LeaderBoardContentText, value);
            }
        }
        public string Achieved
        {
            get => _Achieved;
            set
            {
                this.RaiseAndSetIfChanged(ref _Achieved, value);
            }
        }
        public string HighestTarget
        {
            get => _HighestTarget;
            set
            {
                this.RaiseAndSetIfChanged(ref _HighestTarget, value);
            }
        }
        public string DaystoGo
        {
            get => _DaystoGo;
            set
            {
                this.RaiseAndSetIfChanged(ref _DaystoGo, value);
            }
        }
        public int EmptyTargetHeight
        {
            get => emptyTargetHeight;
            set
            {
                this.RaiseAndSetIfChanged(ref emptyTargetHeight, value);
            }
        }
        public int BarChartHeightRequest
        {
            get => barChartHeightRequest;
            set
            {
                this.RaiseAndSetIfChanged(ref barChartHeightRequest, value);
            }
        }
        /// <summary>
        /// getMonthlyGraph sets this to 200 before its request, so the line chart area is reserved
        /// even if the request fails.
        /// </summary>
        private int lineChartHeightRequest;
        public int LineChartHeightRequest
        {
            get => lineChartHeightRequest;
            set
            {
                this.RaiseAndSetIfChanged(ref lineChartHeightRequest, value);
            }
        }
        public int BannerHeight
        {
            get => bannerHeight;
            set
            {
                this.RaiseAndSetIfChanged(ref bannerHeight, value);
            }
        }
        public int TargetListHeight
        {
            get => targetListHeight;
            set
            {
                this.RaiseAndSetIfChanged(ref targetListHeight, value);
            }
        }
        public bool MonthlyPerformanceVisible
        {
            get => monthlyPerformanceVisible;
            set
            {
                this.RaiseAndSetIfChanged(ref monthlyPerformanceVisible, value);
            }
        }
        public bool LeaderBoardframeVisible
        {
            get => leaderBoardframeVisible;
            set
            {
                this.RaiseAndSetIfChanged(ref leaderBoardframeVisible, value);
            }
        }
        public int LeaderBoardHeight
        {
            get => leaderBoardHeight;
            set
            {
                this.RaiseAndSetIfChanged(ref leaderBoardHeight, value);
            }
        }
        public ObservableCollection<LeagueItem> LeagueItems
        {
            get => leagueItems;
            set
            {
                this.RaiseAndSetIfChanged(ref leagueItems, value);
            }
        }

        public ImageSource Banner
        {
            get => bannerSrc;
            set
            {
                this.RaiseAndSetIfChanged(ref bannerSrc, value);
            }
        }

        /// <summary>
        /// Text such as "5 Days / 4 Nights", built from DaysToGo in the promotion branch.
        /// </summary>
        public string DayNdNight
        {
            get => dayNight;
            set
            {
                this.RaiseAndSetIfChanged(ref dayNight, value);
            }
        }
        public string PromotionName
        {
            get => promotionName;
            set
            {
                this.RaiseAndSetIfChanged(ref promotionName, value);
            }
        }
        public string WelcomeNote
        {
            get => welcomeNote;
            set
            {
                this.RaiseAndSetIfChanged(ref welcomeNote, value);
            }
        }
        public LineChart LineChartValue
        {
            get => lineChart;
            set
            {
                this.RaiseAndSetIfChanged(ref lineChart, value);
            }
        }
        public BarChart BarChartValue
        {
            get => barChart;
            set
            {
                this.RaiseAndSetIfChanged(ref barChart, value);
            }
        }
        public bool IsEmptyTargetVisible
        {
            get => isEmptyTargetVisible;
            set
            {
                this.RaiseAndSetIfChanged(ref isEmptyTargetVisible, value);
            }
        }
        public bool IsTargetVisibleSingle
        {
            get => isTargetVisibleSingle;
            set
            {
                this.RaiseAndSetIfChanged(ref isTargetVisibleSingle, value);
            }
        }
        public bool IsTargetVisible
        {
            get => isTargetVisible;
            set
            {
                this.RaiseAndSetIfChanged(ref isTargetVisible, value);
            }
        }
        public ImageSource ProfileImage
        {
            get => profileImage;
            set
            {
                this.RaiseAndSetIfChanged(ref profileImage, value);
            }
        }
        public int TotalTarget
        {
            get => totalTarget;
            set
            {
                this.RaiseAndSetIfChanged(ref totalTarget, value);
            }
        }
        /// <summary>
        /// End date formatted with two leading spaces and the day, short month and year in
        /// parentheses.
        /// </summary>
        public string EndDate
        {
            get => endDate;
            set
            {
                this.RaiseAndSetIfChanged(ref endDate, value);
            }
        }
        public int DaysToGo
        {
            get => daysToGo;
            set
            {
                this.RaiseAndSetIfChanged(ref daysToGo, value);
            }
        }
        public ObservableCollection<ContestTargets> ContestTargets
        {
            get => contestTargets;
            set
            {
                this.RaiseAndSetIfChanged(ref contestTargets, value);
            }
        }
        public int AchievedAmount
        {
            get => achievedAmount;
            set
            {
                this.RaiseAndSetIfChanged(ref achievedAmount, value);
            }
        }

        public bool IsContentVisible
        {
            get => isContentVisible;
            set
            {
                this.RaiseAndSetIfChanged(ref isContentVisible, value);
            }
        }
        public bool IsLineChartVisible
        {
            get => isLineChartVisible;
            set
            {
                this.RaiseAndSetIfChanged(ref isLineChartVisible, value);
            }
        }
        public bool IsLoaderVisible
        {
            get => isLoaderVisible;
            set
            {
                this.RaiseAndSetIfChanged(ref isLoaderVisible, value);
            }
        }
        public bool ShowForTargetVisible
        {
            get => showForTargetVisible;
            set
            {
                this.RaiseAndSetIfChanged(ref showForTargetVisible, value);
            }
        }
        /// <summary>
        /// Holds the raw component JSON passed to the constructor, not an id taken from it.
        /// </summary>
        private string _hubComponentId;
        public string HubComponentId
        {
            get => _hubComponentId;
            set
            {
                this.RaiseAndSetIfChanged(ref _hubComponentId, value);
            }
        }
        /// <summary>
        /// Both commands wrap synchronous handlers that post work to the main thread.
        /// ThrownExceptions therefore sees only what a handler throws before posting, not errors
        /// inside the posted callbacks.
        /// </summary>
        public ReactiveCommand<Unit, Unit> BackButtonCommand { get; }
        /// <summary>
        /// The internal setter lets code in the same assembly replace the command the constructor
        /// creates. The exception subscription stays on the original instance.
        /// </summary>
        public ReactiveCommand<Unit, Unit> ScanCouponCommand { get; internal set; }

        /// <summary>
        /// Takes the component JSON (null or empty is allowed), the guid for the monthly sales line
        /// chart, and the title shown as PromotionName. Only state setup runs synchronously; both
        /// data loads are posted to the main thread and finish after construction returns.
        /// </summary>
        public PerformanceHubPageViewModel(string hubComponent, string guid, string pageTitle)
        {
            // getLanguage never awaits, so it runs to completion here. SelectedCultureTrans is
            // therefore in place before any promotion titles are built.
            getLanguage();
            PromotionName = pageTitle;
            IsLineChartVisible = true;
            IsLoaderVisible = true;
            IsContentVisible = true;
            AchievedAmount = 0;
            // Starts empty so the league branch can read LeagueItems.Count even when its request
            // fails.
            LeagueItems = new ObservableCollection<LeagueItem>();
            LeaderBoardHeight = 0;
            BackButtonCommand = ReactiveCommand.Create(() => { ExecuteBackButtonCommand(); });
            ScanCouponCommand = ReactiveCommand.Create(() => { ExecuteScanCouponCommand(); });
            // Log all exceptions in a pipeline.


            BackButtonCommand.ThrownExceptions.Subscribe(ex =>
            {
                // Log
                SentrySdk.CaptureException(ex);
            });


            ScanCouponCommand.ThrownExceptions.Subscribe(ex =>
            {
                SentrySdk.CaptureException(ex);
            });
            // Content-dependent parts start hidden with zero height, and each branch grows only
            // the parts it fills.
            MonthlyPerformanceVisible = false;
            TargetListHeight = BannerHeight = EmptyTargetHeight = 0;
            // This callback only calls getMonthlyGraph, which posts its own callback. The line
            // chart request therefore starts on a later main-thread turn.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                getMonthlyGraph(guid);
            });
            // With no component JSON, only the monthly line chart and the initial state are set
            // up; the chart hides the loader, and the profile picture is left as it is.
            if (!string.IsNullOrEmpty(hubComponent))
            {
                // Component content replaces the line chart, though getMonthlyGraph may still turn
                // it back on when its response arrives.
                IsLineChartVisible = false;
                HubComponentId = hubComponent;
                // Parsed before posting, so malformed JSON throws from the constructor itself.
                var hubItem = JsonConvert.DeserializeObject<Item>(hubComponent);
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    // The parsed item is serialized back and sent as the request body, so it
                    // carries only the fields the Item model keeps.
                    var content = JsonConvert.SerializeObject(hubItem);
                    // Each type branch fetches its own data. An unknown type skips straight to
                    // hiding the loader and loading the profile picture.
                    if (hubItem.type == "promotion")
                    {
                        IsLineChartVisible = false;

                        // A null response or a non-OK status skips the promotion update and leaves
                        // the initial hidden state.
                        ServiceResponse hubResult = await App.PagesService.GetHubPIndividualComponents(AppConstants.bearerToken, hubItem.selectedItem.id, content);

                        if (hubResult != null && hubResult.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            try
                            {
                                // Any exception from parsing or from building the targets below is
                                // caught and ignored, leaving whichever properties were already
                                // assigned.
                                var hubItemUpdates = JsonConvert.DeserializeObject<AOTHubItem>(hubResult.Content);
                                AchievedAmount = hubItemUpdates.Achieved;
                                EndDate = "  (" + hubItemUpdates.EndDate.ToString("dd MMM yyyy") + ")";
                                // TimeSpan.Days counts whole days and drops the fraction, so an
                                // end date 5.8 days ahead gives 5.
                                TimeSpan t2 = hubItemUpdates.EndDate - DateTime.Now;
                                DaysToGo = t2.Days;
                                // A past end date clamps to 0 and shows "0 Days / 0 Nights".
                                // Otherwise nights are one fewer than days, so 5 gives "5 Days / 4
                                // Nights".
                                if (DaysToGo < 0)
                                {
                                    DaysToGo = 0;
                                    DayNdNight = Convert.ToString(DaysToGo.ToString() + " Days / " + DaysToGo.ToString() + " Nights");
                                }
                                else
                                {
                                    DayNdNight = Convert.ToString(DaysToGo.ToString() + " Days / " + (DaysToGo - 1).ToString() + " Nights");
                                }
                                // A null or empty target list shows the empty placeholder instead
                                // of the ring list.
                                if (hubItemUpdates.ContestTargets != null && hubItemUpdates.ContestTargets.Count > 0)
                                {
                                    // More than one target uses the multi-target list. A single
                                    // target uses the single layout with a fixed 250 grid width.
                                    var isMulti = hubItemUpdates.ContestTargets.Count > 1;
                                    // index numbers the levels from 1 in response order, for the
                                    // "Level n Target:" style titles.
                                    var index = 0;
                                    foreach (var contestTarget in hubItemUpdates.ContestTargets.ToList())
                                    {
                                        index++;
                                        // TotalTarget keeps the largest target, truncated to int:
                                        // targets 500 and 1000 leave 1000.
                                        if (TotalTarget < (int)contestTarget.Target)
                                        {
                                            TotalTarget = (int)contestTarget.Target;
                                        }
                                        contestTarget.AchievedAmout = AchievedAmount;
                                        // Achieving 250 against a target of 1000 gives 25, shown
                                        // as "25%" with 750 remaining. Achieving 1200 gives 120,
                                        // capped to "100%" with 0 remaining. Math.Round rounds
                                        // halves to even, so 24.5 shows as "24%".
                                        var percent = (((double)AchievedAmount / (double)contestTarget.Target) * 100);
                                        contestTarget.Percentage = percent >= 100 ? "100%" : Math.Round(percent).ToString() + "%";
                                        contestTarget.Remaining = contestTarget.Target > AchievedAmount ? contestTarget.Target - AchievedAmount : 0;
                                        contestTarget.BgColor = SKColors.Transparent;
                                        // Each target gets its own donut chart built from a fresh
                                        // entry list.
                                        var input = new List<ChartEntry>();


                                        // Reads the shared SelectedCultureTrans. If getLanguage
                                        // found no culture, this throws and the catch below ends
                                        // the branch.
                                        contestTarget.Title = AppConstants.ApiUrl.SelectedCultureTrans.LevelTrans + " " + index.ToString() + " " + AppConstants.ApiUrl.SelectedCultureTrans.Target + ": ";
                                        if (!isMulti)
                                        {
                                            contestTarget.gridWidth = 250;
                                        }
                                        // The ring draws on a 0–100 scale. With any achievement,
                                        // it draws a red slice of the floored percent, for example
                                        // 25 when 25.7%, and a grey slice for the rest. At 100% or
                                        // more, only the red slice remains. With nothing achieved,
                                        // it draws a single grey ring.
                                        if (AchievedAmount > 0)
                                        {
                                            var per = Math.Min(Math.Floor(percent), 100);
                                            input.Add(new ChartEntry((float)per) { Color = SKColor.Parse("#d53a37") });
                                            if (per < 100)
                                            {
                                                input.Add(new ChartEntry((float)(100 - per)) { Color = SKColor.Parse("#e0e0e0") });
                                            }
                                        }
                                        else
                                        {
                                            input.Add(new ChartEntry(100) { Color = SKColor.Parse("#e0e0e0") });
                                        }
                                        DonutChart chart = new DonutChart
                                        {
                                            Entries = input,
                                            MaxValue = 100,
                                            MinValue = 0,
                                            HoleRadius = 0.8f,
                                            BackgroundColor = SKColors.Transparent,
                                        };
                                        contestTarget.chartEntries = chart;
                                    }
                                    // The same target objects, now carrying the computed fields,
                                    // become the bound collection.
                                    ContestTargets = hubItemUpdates.ContestTargets;
                                    IsEmptyTargetVisible = false;
                                    ShowForTargetVisible = true;
                                    if (isMulti)
                                    {
                                        IsTargetVisible = true;
                                    }
                                    else
                                    {
                                        IsTargetVisibleSingle = true;
                                    }
                                    // The list and the placeholder trade the same 251 height, so
                                    // only one of them takes space.
                                    TargetListHeight = 251;
                                    EmptyTargetHeight = 0;
                                }
                                else
                                {
                                    IsEmptyTargetVisible = true;
                                    IsTargetVisible = IsTargetVisibleSingle = false;
                                    TargetListHeight = 0;
                                    EmptyTargetHeight = 251;
                                }

                            }
                            catch (Exception e)
                            {
                            }
                        }
                    }
                    else if (hubItem.type == "cms")
                    {
                        IsLineChartVisible = false;
                        // A failed request or empty content leaves the banner and the welcome note
                        // unchanged.
                        ServiceResponse hubResult = await App.PagesService.GetHubPIndividualComponents(AppConstants.bearerToken, hubItem.selectedItem.id, content);
                        var cmsItem = hubResult != null && hubResult.StatusCode == System.Net.HttpStatusCode.OK ? JsonConvert.DeserializeObject<IndividualHub>(hubResult.Content) : null;
                        if (!string.IsNullOrEmpty(cmsItem?.cmsContent))
                        {
                            BannerHeight = 0;
                            // Any occurrence of "img" marks the content as an image block. Other
                            // content is shown as text in WelcomeNote.
                            if (cmsItem.cmsContent.Contains("img"))
                            {

                                // For content holding http-src="a.png", attrIndex points at the h,
                                // startIndex skips the 10 characters of http-src=" and endIndex
                                // finds the closing quote, giving a.png. A missing attribute keeps
                                // endIndex at -1 and contentString null.
                                int attrIndex = cmsItem.cmsContent.IndexOf("http-src=\"");
                                int startIndex = attrIndex + 10; // Move forward by the length of the attribute and '="'
                                int endIndex = attrIndex < 0 ? -1 : cmsItem.cmsContent.IndexOf("\"", startIndex);
                                string contentString = endIndex < 0 ? null : cmsItem.cmsContent.Substring(startIndex, endIndex - startIndex);
                                if (!string.IsNullOrEmpty(contentString))
                                {
                                    // The banner height stays 0 unless the image stream is fetched
                                    // and the source assigned.
                                    var Stream = await App.hubService.GetImageStream(contentString);
                                    var StreamCopy = Stream;
                                    // The factory lambda returns that same stream object each time
                                    // the image source asks for it.
                                    Banner = ImageSource.FromStream(() => StreamCopy);
                                    BannerHeight = 200;
                                }
                            }
                            else
                            {
                                WelcomeNote = cmsItem.cmsContent;
                            }
                        }
                    }
                    else if (hubItem.type == "league")
                    {
                        IsLineChartVisible = false;
                        ServiceResponse hubResult = await App.PagesService.GetHubPIndividualComponents(AppConstants.bearerToken, hubItem.selectedItem.id, content);
                        if (hubResult != null && hubResult.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            // targetAmt is the top Result, or 0 when there are no items, and
                            // scales each item's progress.
                            var leagueHub = JsonConvert.DeserializeObject<LeagueHub>(hubResult.Content);
                            var targetAmt = leagueHub.Items.Count > 0 ? leagueHub.Items.Max(a => a.Result) : 0;
                            // Profile pictures are fetched one item at a time, each awaited before
                            // the next. The leaderboard is published only after all of these
                            // requests return.
                            foreach (var leagueitem in leagueHub.Items.ToList())
                            {
                                var profileRes = await App.PagesService.GetUserProfilePic(AppConstants.bearerToken, leagueitem.Id);
                                if (profileRes != null && profileRes.StatusCode == System.Net.HttpStatusCode.OK)
                                {
                                    var profileResContent = JsonConvert.DeserializeObject<UserProfilePic>(profileRes.Content);
                                    if (!string.IsNullOrEmpty(profileResContent.profileImage))
                                    {
                                        // profileImage is treated as a data URL, so the text after
                                        // the first comma is the Base64 payload.
                                        byte[] Base64Stream = Convert.FromBase64String(profileResContent.profileImage.Split(',')[1]);
                                        // The decoded bytes are kept, and each request from the
                                        // image source gets a new MemoryStream over them.
                                        leagueitem.ImgSrc = ImageSource.FromStream(() => new MemoryStream(Base64Stream));
                                    }
                                    else
                                    {
                                        leagueitem.ImgSrc = "user.png";
                                    }
                                }
                                else
                                {
                                    leagueitem.ImgSrc = "user.png";
                                }
                                // Only positive results get a Percentage, scaled by the top result
                                // so the leader gets 1. Since targetAmt is the largest Result,
                                // this check also keeps the divisor above 0. Items at 0 or below
                                // keep whatever Percentage the model holds.
                                if (leagueitem.Result > 0)
                                {
                                    leagueitem.Percentage = Math.Round((leagueitem.Result / targetAmt) * 100) / 100;
                                }
                                // Other users get half opacity and a pale bar; the current user
                                // gets full opacity and a stronger bar. A zero Percentage gets a
                                // white bar in both cases.
                                if (!leagueitem.IsCurrentUser)
                                {
                                    leagueitem.Opacity = 0.5d;
                                    if (leagueitem.Percentage == 0)
                                        leagueitem.ProgressColor = Color.FromHex("#ffffff");
                                    else
                                        leagueitem.ProgressColor = Color.FromHex("#fef4e9");
                                }
                                else
                                {
                                    if (leagueitem.Percentage == 0)
                                        leagueitem.ProgressColor = Color.FromHex("#ffffff");
                                    else
                                        leagueitem.ProgressColor = Color.FromHex("#FBC381");
                                }
                            }
                            // Replaces the constructor's empty collection with the response list.
                            // On a failed request the empty one stays.
                            LeagueItems = leagueHub.Items;
                        }
                        LeaderBoardframeVisible = LeagueItems.Count > 0;
                        // 80 units per row, so 6 items give 480.
                        LeaderBoardHeight = LeagueItems.Count > 0 ? LeagueItems.Count * 80 : 0;
                    }
                    else if (hubItem.type == "monthlysales")
                    {
                        IsLineChartVisible = false;
                        // Unlike the other types, this request uses hubService and the item id
                        // alone, with no request body.
                        var monthlysalesRes = await App.hubService.GetHubMonthlySale(hubItem.selectedItem.id);
                        if (monthlysalesRes != null && monthlysalesRes.StatusCode == HttpStatusCode.OK)
                        {
                            try
                            {
                                // A parse failure is caught and ignored, leaving the bar chart
                                // hidden at height 0.
                                var hubMonthlySales = JsonConvert.DeserializeObject<List<HubMonthlySale>>(monthlysalesRes.Content);
                                if (hubMonthlySales != null && hubMonthlySales?.Count > 0)
                                {
                                    // The tallest month sets the bar chart's MaxValue.
                                    var max = hubMonthlySales.Max(a => a.value);
                                    var input = new List<ChartEntry>();
                                    foreach (var month in hubMonthlySales.ToList())
                                    {
                                        ChartEntry entry = new ChartEntry(month.value)
                                        {
                                            Label = month.month,
                                            ValueLabel = month.value > 0 ? Convert.ToString(month.value) : "0",
                                            Color = SKColor.Parse("#636363"),
                                        };
                                        input.Add(entry);
                                    }
                                    // When all months are 0 or below, the maximum falls back to
                                    // 100 so the chart keeps a positive range. All zeros then draw
                                    // empty bars on a 0 to 100 scale.
                                    if (max <= 0)
                                    {
                                        max = 100;
                                    }
                                    BarChartValue = new BarChart
                                    {
                                        Entries = input,
                                        Margin = 50,
                                        BackgroundColor = SKColors.Transparent,
                                        MinValue = 0,
                                        MaxValue = max,
                                    };
                                    MonthlyPerformanceVisible = true;
                                    BarChartHeightRequest = 200;
                                }
                            }
                            catch (Exception e)
                            {
                            }
                        }
                    }
                    // Reached after every branch, including unknown types and failed requests.
                    IsLoaderVisible = false;
                    // Loads the signed-in user's picture, decoded the same way as league pictures.
                    // Any failure falls back to the bundled user.png.
                    var response = await App.PagesService.GetUserProfilePicture();
                    if (response != null && response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var result = JsonConvert.DeserializeObject<UserProfilePic>(response.Content);
                        if (!string.IsNullOrEmpty(result.profileImage))
                        {
                            byte[] Base64Stream = Convert.FromBase64String(result.profileImage.Split(',')[1]);
                            ProfileImage = ImageSource.FromStream(() => new MemoryStream(Base64Stream));
                        }
                        else
                        {
                            ProfileImage = "user.png";
                        }
                    }
                    else
                    {
                        ProfileImage = "user.png";
                    }
                });
            }
        }

        /// <summary>
        /// Marked async but never awaits, so it runs synchronously inside the constructor. It
        /// parses the language JSON into the shared MultiLanguage list, picks the entry whose
        /// CultureName matches userdata.culture ignoring case, and copies its labels. With no
        /// culture set, SelectedCultureTrans keeps its previous value; with no match it becomes
        /// null and the labels stay unset. Exceptions go to the console.
        /// </summary>
        private async void getLanguage()
        {
            try
            {
                AppConstants.ApiUrl.MultiLanguage = JsonConvert.DeserializeObject<List<Language>>(AppConstants.ApiUrl.ApiLanguageJson);

                List<Language> language = AppConstants.ApiUrl.MultiLanguage;

                if (!string.IsNullOrEmpty(userdata.culture))
                {
                    // FirstOrDefault yields null when nothing matches, which the check below
                    // guards against.
                    AppConstants.ApiUrl.SelectedCultureTrans = language.ToList().Where(x => x.CultureName.ToLower() == userdata.culture.ToLower()).FirstOrDefault();
                    if (AppConstants.ApiUrl.SelectedCultureTrans != null)
                    {
                        LeaderBoardContentText = AppConstants.ApiUrl.SelectedCultureTrans.FirstDemoTrans;
                        Achieved = AppConstants.ApiUrl.SelectedCultureTrans.Achieved;
                        Remaining = AppConstants.ApiUrl.SelectedCultureTrans.RemainingTrans;
                        HighestTarget = AppConstants.ApiUrl.SelectedCultureTrans.HighestTargetTrans;
                        DaystoGo = AppConstants.ApiUrl.SelectedCultureTrans.DaysToGoTrans;
                        // Both rewards label properties receive the same translation.
                        RewardsPointsTextMultiple = AppConstants.ApiUrl.SelectedCultureTrans.RewardsPointsTrans;
                        RewardspointsText = AppConstants.ApiUrl.SelectedCultureTrans.RewardsPointsTrans;
                    }
                }
                else
                {
                    Console.WriteLine("failed language");
                }
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e);
            }
        }
        /// <summary>
        /// Posts to the main thread, requests the monthly sale series for guid, and builds a
        /// LineChart with one entry per month. Each entry uses the value as height and the quantity
        /// as label. On a non-OK response the chart, IsLineChartVisible and the loader are left
        /// untouched. Exceptions are written to the console.
        /// </summary>
        public void getMonthlyGraph(string guid)
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    // Set before the request, so the chart area keeps its 200 height even when the
                    // request fails.
                    LineChartHeightRequest = 200;
                    ServiceResponse response = await App.menuService.GetMonthlySaleGraph(guid);
                    if (response != null && response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        IsLineChartVisible = true;
                        var result = JsonConvert.DeserializeObject<List<Models.montlysaleResponse.MonthlySale>>(response.Content);
                        var input = new List<ChartEntry>();

                        foreach (var saleGrahpData in result.ToList())
                        {
                            // An entry that fails to build is logged and skipped, and the
                            // remaining entries still form the chart.
                            try
                            {
                                ChartEntry entry = new ChartEntry((float)saleGrahpData.value)
                                {
                                    Label = saleGrahpData.month,
                                    ValueLabel = saleGrahpData.quantity.ToString(),
                                    Color = SKColor.Parse("#636363"),
                                };
                                input.Add(entry);
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex);
                                continue;
                            }
                        }
                        LineChartValue = new LineChart()
                        {
                            Entries = input,
                            BackgroundColor = SKColor.Parse("#FDE9D1"),
                            ValueLabelOrientation = global::Microcharts.Orientation.Horizontal,
                            LabelOrientation = global::Microcharts.Orientation.Horizontal,
                            LabelTextSize = 30,
                            LabelColor = SKColor.Parse("#636363"),
                        };
                        // The loader is hidden here only on success. After a failed request,
                        // hiding it is left to the component callback.
                        IsLoaderVisible = false;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }

            });
        }
        /// <summary>
        /// Returns true when the device is online. Offline, it returns true only if a value is
        /// cached under objectKey; reading a missing key throws, and any exception gives false. The
        /// cached value itself is not used.
        /// </summary>
        async Task<bool> isOfflineDataAvailableAsync(string objectKey)
        {
            try
            {
                if (AppConstants.NetworkStatus == Microsoft.Maui.Networking.NetworkAccess.Internet)
                {
                    return true;
                }
                // Retrieve from Akavache
                string getResult = await Akavache.BlobCache.UserAccount.GetObject<string>(objectKey);
                return true;
            }
            catch (Exception exc)
            {
                return false;
            }
        }

        /// <summary>
        /// Pops the current page on the main thread and returns a completed observable at once,
        /// before the pop finishes.
        /// </summary>
        private IObservable<Unit> ExecuteBackButtonCommand()
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await Application.Current.MainPage.Navigation.PopAsync();
            });
            return Observable.Return(Unit.Default);
        }
        /// <summary>
        /// The camera permission is checked, and requested if needed, only when online or when a
        /// cached claim response exists. A denied request shows a toast and stops; a granted one
        /// opens the dealer selection that starts the coupon scan.
        /// </summary>
        public IObservable<Unit> ExecuteScanCouponCommand()
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                if (await isOfflineDataAvailableAsync("SubmitClaimResponse"))
                {
                    var hasPermissionInitially = await Permissions.CheckStatusAsync<Permissions.Camera>() == PermissionStatus.Granted;
                    if (!hasPermissionInitially)
                    {
                        PermissionStatus hasPermissionAfterRequest = await Permissions.RequestAsync<Permissions.Camera>();
                        if (hasPermissionAfterRequest != PermissionStatus.Granted)
                        {
                            DependencyService.Get<ALNERIO.Achievo.DependencyServices.IToast>().ShowToastMsg("Unable to take picture.");
                            return;
                        }
                    }
                    await Application.Current.MainPage.Navigation.PushAsync(new DealerSelection());
                }
                else
                {
                    DependencyService.Get<IToast>().ShowToastMsg("Please check Internet and Try Again");
                }
            });
            // Returned at once; permission prompts and navigation happen later in the posted
            // callback.
            return Observable.Return(Unit.Default);
        }
        /// <summary>
        /// Opens AddInvoicePage only when InvoiceClaimConfig holds a value. Offline, it also needs
        /// a cached "AddInvoicePageVisited" entry; reading a missing entry throws and shows a toast
        /// instead. Both paths clear isNavigatedDirectly before the push, and the push task is
        /// discarded rather than awaited.
        /// </summary>
        public IObservable<Unit> ExecuteNavigateCommand()
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                if (!string.IsNullOrEmpty(AppConstants.Settings.InvoiceClaimConfig))
                {
                    if (ALNERIO.Achievo.Constants.AppConstants.NetworkStatus != Microsoft.Maui.Networking.NetworkAccess.Internet)
                    {
                        try
                        {
                            var tester = await Akavache.BlobCache.UserAccount.GetObject<string>("AddInvoicePageVisited");
                            // Reached only when the cache read succeeded; the cached value itself
                            // is not used.
                            IsNavigatedDirectlyToAddInvoicePage.isNavigatedDirectly = false;
                            _ = Application.Current.MainPage.Navigation.PushAsync(new AddInvoicePage(null, ""));
                        }
                        catch (Exception ex)
                        {
                            DependencyService.Get<IToast>().ShowToastMsg("No Cached Data to show in offline mode, when there is no internet!");
                        }
                    }
                    else
                    {
                        IsNavigatedDirectlyToAddInvoicePage.isNavigatedDirectly = false;
                        _ = Application.Current.MainPage.Navigation.PushAsync(new AddInvoicePage(null, ""));

                    }
                }
                else
                {
                    DependencyService.Get<IToast>().ShowToastMsg("Claim Submission not configured!");
                }
            });
            return Observable.Return(Unit.Default);
        }
    }
}
