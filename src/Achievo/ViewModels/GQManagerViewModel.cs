/*
 * Builds the state behind a manager's goal-quest screen. The constructor hands getManagerView to
 * the main thread; it fetches one response by guid, deserializes it, and picks one of three
 * layouts by comparing the current time with the goal-selection and promotion deadlines. Each
 * layout fills bindable properties and observable collections with counts, "achieved/target"
 * strings, list heights and Microcharts donut or radial-gauge charts, and every property setter
 * raises change notification through ReactiveUI so the bound view refreshes. Two tab commands flip
 * paired visibility flags between the per-participant and overall leaderboards, the back command
 * pops the navigation stack, and getDownloadGQfile saves a CSV after a storage-permission check.
 * Several numeric totals are also working sums during these calculations, so what they show
 * depends on which loop wrote them last.
 */
using ALNERIO.Achievo.Models;
using Microcharts;
using Newtonsoft.Json;
using ReactiveUI;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reactive;
using System.Reactive.Linq;
using System.Linq;


namespace ALNERIO.Achievo.ViewModels
{
    /// <summary>
    /// Every property is backed by a field and set through RaiseAndSetIfChanged, which assigns and
    /// notifies only when the new value differs. Setting a property to its current value therefore
    /// raises no event. The view refreshes only through these notifications, so a field written
    /// directly would not update the screen.
    /// </summary>
    public class GQManagerViewModel : ReactiveObject
    {
        /// <summary>
        /// Assigned only on the minimum-qualifier path after the selection deadline. In every other
        /// case it keeps its previous value, which is null on first load.
        /// </summary>
        private RadialGaugeChart? radialGaugeChart;
        public RadialGaugeChart? RadialChartValue
        {
            get => radialGaugeChart;
            set => this.RaiseAndSetIfChanged(ref radialGaugeChart, value);
        }
        /// <summary>
        /// These defaults pair with showClaimedTab and gQLeaderBrdFrameVisible below. Together they
        /// are the same state that ExecuteTheTabClaimedCommand sets, so the claimed tab is the
        /// selected one on first display.
        /// </summary>
        private bool showUnClaimedTabNormalText = true;
        private bool showClaimedTabNormalText;
        /// <summary>
        /// These six totals are bound, but getManagerView also uses them as working values. The
        /// ForByTeam pair holds one participant's achieved and target amounts at a time while rows
        /// are built. AchievedTargetTotal and TargetTotal are reassigned per goal level in later
        /// loops, so after loading they hold whatever the last of those loops wrote.
        /// </summary>
        private int achievedTargetTotalForByTeam;
        private int targetTotalForByTeam;
        private int achievedTargetTotal;
        private int targetTotal;
        private int achievedMQTargetTotal;
        private int mQTargetTotal;
        public bool ShowUnClaimedTabNormalText
        {
            get => showUnClaimedTabNormalText;
            set => this.RaiseAndSetIfChanged(ref showUnClaimedTabNormalText, value);
        }
        public bool ShowClaimedTabNormalText
        {
            get => showClaimedTabNormalText;
            set => this.RaiseAndSetIfChanged(ref showClaimedTabNormalText, value);
        }
        /// <summary>
        /// Holds the achieved amount of the participant whose row is being built. Each row's label
        /// and ring read it right after it is set.
        /// </summary>
        public int AchievedTargetTotalForByTeam
        {
            get => achievedTargetTotalForByTeam;
            set => this.RaiseAndSetIfChanged(ref achievedTargetTotalForByTeam, value);
        }
        public int TargetTotalForByTeam
        {
            get => targetTotalForByTeam;
            set => this.RaiseAndSetIfChanged(ref targetTotalForByTeam, value);
        }
        /// <summary>
        /// Summed over participants on the minimum-qualifier path, then overwritten with the last
        /// goal level's achiever count when the overall rows are built.
        /// </summary>
        public int AchievedTargetTotal
        {
            get => achievedTargetTotal;
            set => this.RaiseAndSetIfChanged(ref achievedTargetTotal, value);
        }
        public int TargetTotal
        {
            get => targetTotal;
            set => this.RaiseAndSetIfChanged(ref targetTotal, value);
        }
        /// <summary>
        /// Summed from each participant's mqTargetAchievedTill, with null values counted as 0, only
        /// when the minimum qualifier is enabled.
        /// </summary>
        public int AchievedMQTargetTotal
        {
            get => achievedMQTargetTotal;
            set => this.RaiseAndSetIfChanged(ref achievedMQTargetTotal, value);
        }
        public int MQTargetTotal
        {
            get => mQTargetTotal;
            set => this.RaiseAndSetIfChanged(ref mQTargetTotal, value);
        }

        /// <summary>
        /// The two tab commands always set this flag and ShowUnClaimedTab to opposite values, so
        /// exactly one of them is true after either command runs.
        /// </summary>
        private bool showClaimedTab = true;
        public bool ShowClaimedTab
        {
            get => showClaimedTab;
            set => this.RaiseAndSetIfChanged(ref showClaimedTab, value);
        }
        /// <summary>
        /// Both post-selection layouts set this to true and AchievedCount to false. The selection
        /// layout leaves both flags at their defaults, which are the same values.
        /// </summary>
        private bool participants = true;
        public bool Participants
        {
            get => participants;
            set => this.RaiseAndSetIfChanged(ref participants, value);
        }
        private bool achievedCount;
        public bool AchievedCount
        {
            get => achievedCount;
            set => this.RaiseAndSetIfChanged(ref achievedCount, value);
        }
        private bool showUnClaimedTab;
        public bool ShowUnClaimedTab {
            get => showUnClaimedTab;
            set => this.RaiseAndSetIfChanged(ref showUnClaimedTab, value);
        }

        /// <summary>
        /// The tab commands always flip this flag and GQOverAllLeaderBrdFrameVisible together, so
        /// exactly one leaderboard frame is visible after either command.
        /// </summary>
        private bool gQLeaderBrdFrameVisible = true;
        public bool GQLeaderBrdFrameVisible
        {
            get => gQLeaderBrdFrameVisible;
            set => this.RaiseAndSetIfChanged(ref gQLeaderBrdFrameVisible, value);
        }
        private bool gQOverAllLeaderBrdFrameVisible;
        public bool GQOverAllLeaderBrdFrameVisible
        {
            get => gQOverAllLeaderBrdFrameVisible;
            set => this.RaiseAndSetIfChanged(ref gQOverAllLeaderBrdFrameVisible, value);
        }
        /// <summary>
        /// Starts as "Achieved". Both post-selection layouts replace it with "Achieved / Target".
        /// </summary>
        private string titleAchievedTarget = "Achieved";
        public string TitleAchievedTarget
        {
            get => titleAchievedTarget;
            set => this.RaiseAndSetIfChanged(ref titleAchievedTarget, value);
        }

        /// <summary>
        /// Only the selection layout sets this to true. The layout between the deadlines sets it to
        /// false, and the layout after promotion leaves it at its default of false.
        /// </summary>
        private bool lastSelectionDateFrame;
        public bool LastSelectionDateFrame
        {
            get => lastSelectionDateFrame;
            set => this.RaiseAndSetIfChanged(ref lastSelectionDateFrame, value);
        }
     
        /// <summary>
        /// False in the selection layout and true in both layouts after the selection deadline.
        /// </summary>
        private bool rewardsPointsFrame;
        public bool RewardsPointsFrame
        {
            get => rewardsPointsFrame;
            set => this.RaiseAndSetIfChanged(ref rewardsPointsFrame, value);
        }

        /// <summary>
        /// False while goal selection is still open, and true once the selection deadline has
        /// passed.
        /// </summary>
        private bool achievementGrid;
        public bool AchievementGrid
        {
            get => achievementGrid;
            set => this.RaiseAndSetIfChanged(ref achievementGrid, value);
        }

        private bool gQleaderboardframe;
        public bool GQleaderboardframe
        {
            get => gQleaderboardframe;
            set => this.RaiseAndSetIfChanged(ref gQleaderboardframe, value);
        }
        private bool gQOverAllleaderboardframe;
        public bool GQOverAllleaderboardframe
        {
            get => gQOverAllleaderboardframe;
            set => this.RaiseAndSetIfChanged(ref gQOverAllleaderboardframe, value);
        }
        /// <summary>
        /// True only in the selection layout. Both later layouts set it to false and show the
        /// achieved chart instead.
        /// </summary>
        private bool goalSelectionChartVisible;
        public bool GoalSelectionChartVisible
        {
            get => goalSelectionChartVisible;
            set => this.RaiseAndSetIfChanged(ref goalSelectionChartVisible, value);
        }

        /// <summary>
        /// Set to true by both layouts after the selection deadline. It is never set back to false.
        /// </summary>
        private bool goalAchievedChartVisible;
        public bool GoalAchievedChartVisible
        {
            get => goalAchievedChartVisible;
            set => this.RaiseAndSetIfChanged(ref goalAchievedChartVisible, value);
        }


        /// <summary>
        /// Set to true only in the layout between the selection and promotion deadlines.
        /// </summary>
        private bool lastPromotionDateFrame;
        public bool LastPromotionDateFrame
        {
            get => lastPromotionDateFrame;
            set => this.RaiseAndSetIfChanged(ref lastPromotionDateFrame, value);
        }

        /// <summary>
        /// getManagerView fixes this at 251 whenever it fills the selection list. The value does
        /// not depend on how many goal levels the list holds, and the achieved list below is fixed
        /// at 251 in the same way.
        /// </summary>
        private int goalSelectionTargetListHeight;
        public int GoalSelectionTargetListHeight
        {
            get => goalSelectionTargetListHeight;
            set => this.RaiseAndSetIfChanged(ref goalSelectionTargetListHeight, value);
        }
        private int goalAchievedTargetListHeight;
        public int GoalAchievedTargetListHeight
        {
            get => goalAchievedTargetListHeight;
            set => this.RaiseAndSetIfChanged(ref goalAchievedTargetListHeight, value);
        }
        private int totalUserCount;
        public int TotalUserCount
        {
            get => totalUserCount;
            set => this.RaiseAndSetIfChanged(ref totalUserCount, value);
        }
        private int selectedLevelGoal;
        public  int SelectedLevelGoal
        {
            get => selectedLevelGoal;
            set => this.RaiseAndSetIfChanged(ref selectedLevelGoal, value);
        }
        /// <summary>
        /// Written only on the minimum-qualifier path. It ends holding noOfUsersSelectedGoal from
        /// the last goal-level entry.
        /// </summary>
        private int noOfUsersSelectedGoal;
        public int NoOfUsersSelectedGoal
        {
            get => noOfUsersSelectedGoal;
            set => this.RaiseAndSetIfChanged(ref noOfUsersSelectedGoal, value);
        }
        /// <summary>
        /// Derived from the row count: 80 per row in the selection layout and 97 per row
        /// afterwards. For example, 4 participants give 320 or 388, and an empty list gives 0.
        /// </summary>
        private int gQleaderboardListHeight;
        public int GQleaderboardListHeight
        {
            get => gQleaderboardListHeight;
            set => this.RaiseAndSetIfChanged(ref gQleaderboardListHeight, value);
        }
        /// <summary>
        /// Uses 68 per row in the selection layout and 93 afterwards. For example, 3 goal levels
        /// give 204 or 279.
        /// </summary>
        private int gQOverAllleaderboardListHeight;
        public int GQOverAllleaderboardListHeight
        {
            get => gQOverAllleaderboardListHeight;
            set => this.RaiseAndSetIfChanged(ref gQOverAllleaderboardListHeight, value);
        }
        /// <summary>
        /// Both date strings use the "dd MMM yyyy" format, so the month name follows the current
        /// culture. Every layout sets both of them.
        /// </summary>
        private string gQPromotionLastDate;
        public string GQPromotionLastDate
        {
            get => gQPromotionLastDate;
            set => this.RaiseAndSetIfChanged(ref gQPromotionLastDate, value);
        }
        /// <summary>
        /// TitleAchievedGoal and TitleSelectedGoal are set to opposite values after the selection
        /// deadline. While selection is open, only TitleSelectedGoal is set, and TitleAchievedGoal
        /// keeps its default of false.
        /// </summary>
        private bool titleAchievedGoal;
        public bool TitleAchievedGoal
        {
            get => titleAchievedGoal;
            set => this.RaiseAndSetIfChanged(ref titleAchievedGoal, value);
        }
        private bool titleSelectedGoal;
        public bool TitleSelectedGoal
        {
            get => titleSelectedGoal;
            set => this.RaiseAndSetIfChanged(ref titleSelectedGoal, value);
        }
        /// <summary>
        /// Set to "Achievers / Selectors" by both post-selection layouts. It is null until then.
        /// </summary>
        private string titleAchievedSelectors;
        public string TitleAchievedSelectors
        {
            get => titleAchievedSelectors;
            set => this.RaiseAndSetIfChanged(ref titleAchievedSelectors, value);
        }
        private string gQSelectionLastDate;
        public string GQSelectionLastDate
        {
            get => gQSelectionLastDate;
            set => this.RaiseAndSetIfChanged(ref gQSelectionLastDate, value);
        }
        /// <summary>
        /// totalAchieved holds the achieved number and TargetValuedisplay holds a slash followed by
        /// the target, so the view shows a pair such as "45" and "/60". Both are written only on
        /// the minimum-qualifier path.
        /// </summary>
        private string _totalAchieved;
        public string totalAchieved
        {
            get => _totalAchieved;
            set => this.RaiseAndSetIfChanged(ref _totalAchieved, value);
        }
        private string _TargetValuedisplay;
        public string TargetValuedisplay
        {
            get => _TargetValuedisplay;
            set => this.RaiseAndSetIfChanged(ref _TargetValuedisplay, value);
        }
        /// <summary>
        /// MQAchieved and MQTotalTarget form the same number-and-slash pair for the minimum
        /// qualifier. MQPercentage is floored and capped at "100%".
        /// </summary>
        private string _MQAchieved;
        public string MQAchieved
        {
            get => _MQAchieved;
            set => this.RaiseAndSetIfChanged(ref _MQAchieved, value);
        }
        private string _MQPercentage;
        public string MQPercentage
        {
            get => _MQPercentage;
            set => this.RaiseAndSetIfChanged(ref _MQPercentage, value);
        }
        //goalHeading
        private string goalHeading;
        public string GoalHeading
        {
            get => goalHeading;
            set => this.RaiseAndSetIfChanged(ref goalHeading, value);
        }
        /// <summary>
        /// Written only in the layout between the deadlines. GoalTarget and MQTarget end holding
        /// the last participant's selectedTarget and mqTarget.
        /// </summary>
        private string goalTarget;
        public string GoalTarget
        {
            get => goalTarget;
            set => this.RaiseAndSetIfChanged(ref goalTarget, value);
        }
        /// <summary>
        /// Backs the radial gauge. The minimum-qualifier path appends the MQ entry and then the
        /// overall entry to this field and passes the same list instance as the gauge's Entries.
        /// The local variables named entries1 inside getManagerView shadow this field; only the
        /// this.entries1 references touch it.
        /// </summary>
        private List<ChartEntry> entries1 = new List<ChartEntry>();
        /// <summary>
        /// Floored percentage of achieved over target, shown as "100%" once it reaches or passes
        /// 100.
        /// </summary>
        private string _totalAchievedPercentage;
        public string totalAchievedPercentage
        {
            get => _totalAchievedPercentage;
            set => this.RaiseAndSetIfChanged(ref _totalAchievedPercentage, value);
        }
        private string mQTarget;
        public string MQTarget
        {
            get => mQTarget;
            set => this.RaiseAndSetIfChanged(ref mQTarget, value);
        }
        private string mQTotalTarget;
        public string MQTotalTarget
        {
            get => mQTotalTarget;
            set => this.RaiseAndSetIfChanged(ref mQTotalTarget, value);
        }

        /// <summary>
        /// Default heading. getManagerView replaces it with "#Goal Selectors" while selection is
        /// open and with "#Target Achievers" after the selection deadline.
        /// </summary>
        private string titleParticipant = "# of Participants";
        public string TitleParticipant
        {
            get => titleParticipant;
            set => this.RaiseAndSetIfChanged(ref titleParticipant, value);
        }

        //rewardsPoints
        private string rewardsPoints;
        public string RewardsPoints
        {
            get => rewardsPoints;
            set => this.RaiseAndSetIfChanged(ref rewardsPoints, value);
        }
        /// <summary>
        /// Assigned in the constructor, and it must not be null by the time a post-selection
        /// response is handled. Those layouts call Add on it before replacing it with a regrouped
        /// collection.
        /// </summary>
        private ObservableCollection<GQManagerViewResponse.ParticipantGoalSelection> participantGoalSelections;
        public ObservableCollection<GQManagerViewResponse.ParticipantGoalSelection> ParticipantGoalSelections
        {
            get => participantGoalSelections;
            set => this.RaiseAndSetIfChanged(ref participantGoalSelections, value);
        }
        /// <summary>
        /// Created here because the layout after the promotion deadline calls Add on it before
        /// replacing it.
        /// </summary>
        private ObservableCollection<GQManagerViewResponse.GoalsSelectedUsersCount> participantOverAllGoalSelections = new ObservableCollection<GQManagerViewResponse.GoalsSelectedUsersCount>();
        public ObservableCollection<GQManagerViewResponse.GoalsSelectedUsersCount> ParticipantOverAllGoalSelections
        {
            get => participantOverAllGoalSelections;
            set => this.RaiseAndSetIfChanged(ref participantOverAllGoalSelections, value);
        }
        private ObservableCollection<GQManagerViewResponse.ParticipantGoalAchievement> participantGoalAchievement;
        public ObservableCollection<GQManagerViewResponse.ParticipantGoalAchievement> ParticipantGoalAchievement
        {
            get => participantGoalAchievement;
            set => this.RaiseAndSetIfChanged(ref participantGoalAchievement, value);
        }
        /// <summary>
        /// Assigned in the constructor and replaced by the response's level list in the selection
        /// layout.
        /// </summary>
        private ObservableCollection<GQManagerViewResponse.GoalsSelectedUsersCount> goalSelectionTarget;
        public ObservableCollection<GQManagerViewResponse.GoalsSelectedUsersCount> GoalSelectionTarget
        {
            get => goalSelectionTarget;
            set => this.RaiseAndSetIfChanged(ref goalSelectionTarget, value);
        }
        /// <summary>
        /// Created here because the layout between the deadlines adds its own per-level summaries
        /// to it instead of assigning the response's list.
        /// </summary>
        private ObservableCollection<GQManagerViewResponse.GoalsAchievedUsersCount> goalAchievedTarget = new ObservableCollection<GQManagerViewResponse.GoalsAchievedUsersCount>();
        public ObservableCollection<GQManagerViewResponse.GoalsAchievedUsersCount> GoalAchievedTarget
        {
            get => goalAchievedTarget;
            set => this.RaiseAndSetIfChanged(ref goalAchievedTarget, value);
        }

        public ReactiveCommand<Unit, Unit> BackButtonCommand { get; }

        public ReactiveCommand<Unit, Unit> TheTabUnClaimedCommand { get; }


        public ReactiveCommand<Unit, Unit> TheTabClaimedCommand { get; }

        /// <summary>
        /// Starts loading and wires the three commands. Each command's ThrownExceptions stream is
        /// subscribed, so an exception raised inside a command goes to the Sentry SDK instead of
        /// ReactiveUI's default handler. The surrounding try catches only exceptions thrown while
        /// these objects are set up, and it writes them to the console.
        /// </summary>
        public GQManagerViewModel(string guid)
        {
            try
            {
                // getManagerView starts before ParticipantGoalSelections and GoalSelectionTarget
                // are assigned below. Its response handling calls Add on
                // ParticipantGoalSelections, so those assignments have to complete before the
                // response is processed.
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    getManagerView(guid);

                });
                // Each Execute method returns an observable, but Create receives an Action here,
                // so that return value is discarded. The real work runs through
                // BeginInvokeOnMainThread inside each method.
                BackButtonCommand = ReactiveCommand.Create(() => { ExecuteBackButtonCommand(); });
                ParticipantGoalSelections = new ObservableCollection<GQManagerViewResponse.ParticipantGoalSelection>();
                GoalSelectionTarget = new ObservableCollection<GQManagerViewResponse.GoalsSelectedUsersCount>();
                TheTabUnClaimedCommand = ReactiveCommand.Create(() => { ExecuteTheTabUnClaimedCommand(); });
                TheTabClaimedCommand = ReactiveCommand.Create(() => { ExecuteTheTabClaimedCommand(); });
                BackButtonCommand.ThrownExceptions.Subscribe(ex =>
                {
                    Sentry.SentrySdk.CaptureException(ex);
                });
                TheTabUnClaimedCommand.ThrownExceptions.Subscribe(ex =>
                {
                    Sentry.SentrySdk.CaptureException(ex);
                });
                TheTabClaimedCommand.ThrownExceptions.Subscribe(ex =>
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
        /// Selects the per-participant leaderboard tab. The returned observable emits one Unit and
        /// completes at once, without waiting for the main-thread work to run.
        /// </summary>
        public IObservable<Unit> ExecuteTheTabClaimedCommand()
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                // Chained assignments set two flags at a time. ShowUnClaimedTab and
                // ShowClaimedTabNormalText both become false, and ShowClaimedTab and
                // ShowUnClaimedTabNormalText both become true. As a result, each tab's flag ends
                // up opposite to its normal-text flag.
                ShowUnClaimedTab = ShowClaimedTabNormalText = false;
                ShowClaimedTab = ShowUnClaimedTabNormalText = true;
                GQLeaderBrdFrameVisible = true;
                GQOverAllLeaderBrdFrameVisible = false;
            });
            return Observable.Return(Unit.Default);
        }
        /// <summary>
        /// Mirrors ExecuteTheTabClaimedCommand: every flag gets the opposite value, and the overall
        /// leaderboard frame replaces the per-participant one.
        /// </summary>
        public IObservable<Unit> ExecuteTheTabUnClaimedCommand()
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                ShowClaimedTab = ShowUnClaimedTabNormalText = false;
                ShowUnClaimedTab = ShowClaimedTabNormalText = true;
                GQLeaderBrdFrameVisible = false;
                GQOverAllLeaderBrdFrameVisible = true;
            });
            return Observable.Return(Unit.Default);
        }
        public IObservable<Unit> ExecuteDownloadCommand()
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {  
            });
            return Observable.Return(Unit.Default);
        }

        /// <summary>
        /// Fetches the goal-quest file for guid. On HTTP 200 it writes the response body to
        /// "GoalQuest-" plus guid plus ".csv" through the platform ISave service. A non-200 status
        /// and a denied permission both show the same retry toast. Exceptions are only written to
        /// the console, so the user sees no message for them.
        /// </summary>
        public void getDownloadGQfile(string guid)
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    var response = await App.claimService.GetGQFileInfo(guid);

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        try
                        {
                           PermissionStatus status = PermissionStatus.Unknown;
                            // The status is checked before it is requested, so the system prompt
                            // appears only when write access is not already granted. If the
                            // request still returns anything other than Granted, the error toast
                            // is shown.
                            status = await Microsoft.Maui.ApplicationModel.Permissions.CheckStatusAsync<Microsoft.Maui.ApplicationModel.Permissions.StorageWrite>();

                            if (status != PermissionStatus.Granted)
                            {
                                status = await Microsoft.Maui.ApplicationModel.Permissions.RequestAsync<Microsoft.Maui.ApplicationModel.Permissions.StorageWrite>();
                            }

                            if (status == PermissionStatus.Granted)
                            {
                                // The body string is encoded as UTF-8 bytes before saving. The
                                // success toast follows only if Save returns without throwing;
                                // otherwise the inner catch logs the exception and no toast
                                // appears.
                                DependencyService.Get<ALNERIO.Achievo.DependencyServices.ISave>().Save(System.Text.Encoding.UTF8.GetBytes(response.Content), "GoalQuest-" + guid + ".csv");
                                DependencyService.Get<ALNERIO.Achievo.DependencyServices.IToast>(DependencyFetchTarget.GlobalInstance).ShowToastMsg("File(s) downloaded!");

                            }
                            else
                            {
                                DependencyService.Get<ALNERIO.Achievo.DependencyServices.IToast>(DependencyFetchTarget.GlobalInstance).ShowToastMsg("Something went wrong with download..Please try later");

                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex);
                           
                        }


                    }
                    else
                    {
                        DependencyService.Get<ALNERIO.Achievo.DependencyServices.IToast>(DependencyFetchTarget.GlobalInstance).ShowToastMsg("Something went wrong with download..Please try later");

                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                  
                }
            });

          
        }

       /// <summary>
       /// Fetches the manager view for guid and chooses a layout from three time windows. Up to the
       /// selection deadline it shows how many users chose each goal level. After the promotion
       /// deadline it shows achievement per participant and per level. Between the two deadlines it
       /// shows achievement with targets summed per goal level. A null or non-200 response shows a
       /// "failed" toast. An exception stops the layout partway, leaves the properties set so far,
       /// and is written to the console.
       /// </summary>
       public void getManagerView(string guid)
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    var response = await App.gqService.GetGQManagerView(guid);

                    // The null check comes first, so a missing response shows the toast instead of
                    // throwing when StatusCode is read.
                    if (response != null && response.StatusCode == HttpStatusCode.OK)
                    {
                        try
                        {
                            // If deserialization returns null, the date parsing below throws. The
                            // inner catch logs that exception, and no toast is shown.
                            var GQmList = JsonConvert.DeserializeObject<Models.GQManagerViewResponse.GQManagerList>(response.Content);
                            DateTime selectionDate;
                            DateTime promotionDate;
                            DateTime currentDate;
                            // Formatting to whole seconds and parsing back drops fractional
                            // seconds, and the parsed value has Kind Unspecified. ToUniversalTime
                            // therefore treats all three values as local time when it converts
                            // them. For example, a deadline at 10:15:30.750 becomes 10:15:30
                            // before conversion, so the comparisons below work at whole-second
                            // precision.
                            selectionDate = DateTime.ParseExact(GQmList.goalSelectionLastDate.ToString("dd MM yyyy HH:mm:ss", CultureInfo.InvariantCulture), "dd MM yyyy HH:mm:ss", CultureInfo.InvariantCulture).ToUniversalTime();
                            promotionDate = DateTime.ParseExact(GQmList.promotionLastDate.ToString("dd MM yyyy HH:mm:ss", CultureInfo.InvariantCulture), "dd MM yyyy HH:mm:ss", CultureInfo.InvariantCulture).ToUniversalTime();
                            currentDate = DateTime.ParseExact(DateTime.Now.ToString("dd MM yyyy HH:mm:ss", CultureInfo.InvariantCulture), "dd MM yyyy HH:mm:ss", CultureInfo.InvariantCulture).ToUniversalTime();
                            // Selection counts as still open at or before the deadline, so this
                            // branch also runs at exactly the deadline second.
                            if (currentDate <= selectionDate)
                            {
                                this.TitleParticipant = "#Goal Selectors";
                                this.AchievementGrid = false;
                                this.TitleSelectedGoal = true;
                                // For each goal level, this computes the share of all users who
                                // selected it. For example, 3 selectors out of 12 users gives 25,
                                // shown as "25%". If either count is null, the percentage is null,
                                // the cast to double throws, and the inner catch ends the whole
                                // layout.
                                foreach (var item in GQmList.goalsSelectedUsersCounts.ToList())
                                {
                                    item.showAchievedGoalforSelected = false;
                                    item.selectedGoalStatus = true;
                                    // Copies the response-wide user count onto each level item so
                                    // that the division below has a denominator.
                                    item.countOfUsers = (double?)GQmList.countOfUsers;
                                    double? percentage = (double?)((item.noOfUsersSelected / item.countOfUsers) * 100);
                                    double result1 = (double)percentage;
                                    item.Percentage = Math.Round(result1).ToString() + "%";

                                    item.BgColor = SkiaSharp.SKColors.Transparent;
                                    // Each level's donut gets two entries: the rounded percentage
                                    // and 100 minus it. With MaxValue 100 the ring reads as a
                                    // share of the whole, so 25 gives slices of 25 and 75. The
                                    // value goes through ToString and float.Parse with the current
                                    // culture on both sides, and after rounding it has no
                                    // fractional part.
                                    var entries1 = new List<ChartEntry>
    {
       new ChartEntry(float.Parse(result1.ToString()))
        {
            Color = SkiaSharp.SKColor.Parse("#d53a37")
        },
        new ChartEntry(100 - float.Parse(result1.ToString()))
        {
            Color = SkiaSharp.SKColor.Parse("#e0e0e0")
        }
      
    };
                                    // A HoleRadius of 0.8 leaves a ring whose hole is 0.8 of the
                                    // radius. The transparent background matches the BgColor set
                                    // on the item just above.
                                    var chartCount = new DonutChart()
                                    {
                                        Entries = entries1,
                                        MaxValue = 100,
                                        MinValue = 0,
                                        HoleRadius = 0.8f,
                                        BackgroundColor = SkiaSharp.SKColors.Transparent,
                                    };
                                    item.chartEntries = chartCount;
                                }
                                // The dates are formatted only for display; the comparisons above
                                // use the parsed values.
                                this.GQSelectionLastDate = GQmList.goalSelectionLastDate.ToString("dd MMM yyyy");
                                this.GQPromotionLastDate = GQmList.promotionLastDate.ToString("dd MMM yyyy");
                                // The response's own collection is bound directly, so the view
                                // shows the items that the loop above updated.
                                this.GoalSelectionTarget = GQmList.goalsSelectedUsersCounts;

                                this.GoalSelectionTargetListHeight = 251;
                                this.RewardsPointsFrame = false;
                                this.GoalSelectionChartVisible = true;
                                this.LastPromotionDateFrame = false;
                                this.LastSelectionDateFrame = true;
                                // Every participant row is marked as a selection row before the
                                // collection is bound.
                                foreach (var item in GQmList.participantGoalSelection)
                                {
                                    item.selectedGoalStatus = true;
                                }
                                this.ParticipantGoalSelections = GQmList.participantGoalSelection;
                                // The same goal-level collection backs both GoalSelectionTarget
                                // and the overall leaderboard, so changes to one item show in both
                                // lists.
                                this.ParticipantOverAllGoalSelections = GQmList.goalsSelectedUsersCounts;
                                this.RewardsPoints = GQmList.managerEarnedPoints.ToString();
                                // Uses 80 per participant row, so 5 participants give 400 and an
                                // empty list gives 0. The overall list uses 68 per row.
                                this.GQleaderboardListHeight = this.ParticipantGoalSelections.Count > 0 ? this.ParticipantGoalSelections.Count * 80 : 0;
                                this.GQOverAllleaderboardListHeight = this.ParticipantOverAllGoalSelections.Count > 0 ? this.ParticipantOverAllGoalSelections.Count * 68 : 0;
                            }
                            else if (currentDate > selectionDate)
                            {
                                this.TitleParticipant = "#Target Achievers";
                                // The check is strictly after the promotion deadline, so at
                                // exactly the deadline second the else branch runs.
                                if (currentDate > promotionDate)
                                {
                                    this.AchievementGrid = true;
                                    this.AchievedCount = false;
                                    this.Participants = true;
                                    this.TitleSelectedGoal = false;
                                    this.TitleAchievedGoal = true;
                                    // The overall and MQ totals and the radial gauge are computed
                                    // only when the minimum qualifier is enabled. Otherwise those
                                    // properties keep their previous values.
                                    if (GQmList.isMinimumQualifierEnabled == true)
                                    {
                                        // After this loop, NoOfUsersSelectedGoal holds the
                                        // selector count of the last goal-level entry. An empty
                                        // list leaves it unchanged.
                                        foreach (var item in GQmList.goalsAchievedUsersCounts.ToList())
                                        {
                                            this.NoOfUsersSelectedGoal = item.noOfUsersSelectedGoal.Value;
                                        }

                                        foreach (var item in GQmList.participantGoalAchievement.ToList())
                                        {
                                            this.AchievedTargetTotal = this.AchievedTargetTotal + item.targetAchievedTill.Value;
                                            this.TargetTotal = (int)item.selectedTarget.Value * this.NoOfUsersSelectedGoal;

                                            // Null MQ values are replaced with 0 on the response
                                            // item itself, so every later read of these fields in
                                            // this response sees 0.
                                            if (item.mqTargetAchievedTill == null)
                                            {
                                                item.mqTargetAchievedTill = 0;
                                            }
                                            if (item.mqTarget == null)
                                            {
                                                item.mqTarget = 0;
                                            }
                                            this.AchievedMQTargetTotal = this.AchievedMQTargetTotal + item.mqTargetAchievedTill.Value;
                                            this.MQTargetTotal = item.mqTarget.Value * this.NoOfUsersSelectedGoal;
                                        }
                                        double totalachieved = this.AchievedTargetTotal;
                                        double totaltarget = this.TargetTotal;
                                        // Floor is used rather than round, so the shown percentage
                                        // does not exceed the real ratio. For example, 45 of 60
                                        // gives 75, 2 of 3 gives 66, and 70 of 60 gives 116, which
                                        // is shown as "100%".
                                        double addtoacheived = Math.Floor((totalachieved / totaltarget) * 100);
                                        this.totalAchievedPercentage = addtoacheived >= 100 ? "100%" : addtoacheived.ToString() + "%" ;

                                        double mqAchieved = this.AchievedMQTargetTotal;
                                        double mqTarget = this.MQTargetTotal;

                                        this.totalAchieved = this.AchievedTargetTotal.ToString();
                                        this.TargetValuedisplay = "/" + this.TargetTotal.ToString();
                                        // The minimum qualifier uses the same flooring and cap.
                                        // For example, 9 of 10 gives 90, shown as "90%".
                                        double mqvalue = Math.Floor((mqAchieved / mqTarget) * 100);
                                        this.MQPercentage = mqvalue >= 100 ? "100%" : mqvalue.ToString() + "%";
                                        this.MQAchieved = this.AchievedMQTargetTotal.ToString();
                                        this.MQTotalTarget = "/" + this.MQTargetTotal.ToString();

                                        // The gauge entries are capped at 100 like the labels,
                                        // with the MQ entry first and the overall entry second.
                                        // Both are appended to the entries1 field, not to a fresh
                                        // list.
                                        this.entries1.Add(new ChartEntry(float.Parse(((mqvalue >= 100) ? 100 : mqvalue).ToString()))
                                        {
                                            Color = SKColor.Parse("#ca8b2a")
                                        });
                                        this.entries1.Add(new ChartEntry(float.Parse(((addtoacheived >= 100) ? 100 : addtoacheived).ToString()))
                                        {
                                            Color = SKColor.Parse("#f7931e")
                                        });

                                        // With MaxValue 100, each entry's arc is proportional to
                                        // its percentage.
                                        this.RadialChartValue = new RadialGaugeChart() { Entries = this.entries1, MaxValue = 100, MinValue = 0 };
                                    }
                                    // For each goal level, this computes the share of selectors
                                    // who achieved it. For example, 4 of 5 gives 80, shown as
                                    // "80%". If either count is null, result.Value throws and the
                                    // inner catch ends the layout.
                                    foreach (var item in GQmList.goalsAchievedUsersCounts.ToList())
                                    {
                                        this.AchievedCount = false;
                                        this.Participants = true;
                                        double? result = (double?)item.noOfUsersAchievedGoal / item.noOfUsersSelectedGoal * 100;
                                        double result1 = result.Value;
                                        result1 = Math.Round(result1);
                                        item.Percentage = result1.ToString() + "%";

                                        item.BgColor = SkiaSharp.SKColors.Transparent;
                                        var entries1 = new List<ChartEntry>
    {
        new ChartEntry(float.Parse(result1.ToString()))
        {
            Color = SkiaSharp.SKColor.Parse("#d53a37")
        },
        new ChartEntry(100 - float.Parse(result1.ToString()))
        {
            Color = SkiaSharp.SKColor.Parse("#e0e0e0")
        }
      
    };

                                        var chartCount = new DonutChart()
                                        {
                                            Entries = entries1,
                                            MaxValue = 100,
                                            MinValue = 0,
                                            HoleRadius = 0.8f,
                                            BackgroundColor = SkiaSharp.SKColors.Transparent,
                                        };
                                        item.chartEntries = chartCount;
                                        // GoalHeading is overwritten on each pass, so it ends
                                        // naming the last goal level in the list.
                                        this.GoalHeading = "Goal #" + item.selectedLevel.ToString();
                                    }
                                    this.GQSelectionLastDate = GQmList.goalSelectionLastDate.ToString("dd MMM yyyy");
                                    this.GQPromotionLastDate = GQmList.promotionLastDate.ToString("dd MMM yyyy");
                                    // This layout binds the response's level list directly,
                                    // together with the percentages and charts just computed.
                                    this.GoalAchievedTarget = GQmList.goalsAchievedUsersCounts;
                                    this.GoalAchievedTargetListHeight = 251;
                                    this.GoalAchievedChartVisible = true;
                                    this.RewardsPointsFrame = true;
                                    this.GoalSelectionChartVisible = false;


                                    // Each achievement record becomes a leaderboard row whose
                                    // targetLevel is filled from targetAchievedTill, where
                                    // Convert.ToInt32 turns null into 0. The grouping below
                                    // therefore collects participants with equal achieved amounts.
                                    // A matching entry holding the achieved and target values is
                                    // added to the overall list.
                                    foreach (var item in GQmList.participantGoalAchievement.ToList())
                                    {
                                        GQManagerViewResponse.ParticipantGoalSelection participantGoalSelection = new GQManagerViewResponse.ParticipantGoalSelection();
                                        participantGoalSelection.targetLevel = Convert.ToInt32(item.targetAchievedTill);
                                        participantGoalSelection.userId = item.userId;
                                        participantGoalSelection.userName = item.userName;
                                        participantGoalSelection.organisation = item.organisation;
                                        this.ParticipantGoalSelections.Add(participantGoalSelection);
                                        GQManagerViewResponse.GoalsSelectedUsersCount goalsSelectedUsersCount = new GQManagerViewResponse.GoalsSelectedUsersCount();
                                        goalsSelectedUsersCount.AchievedTarget = item.targetAchievedTill;
                                        goalsSelectedUsersCount.TotalTarget = item.selectedTarget;
                                        goalsSelectedUsersCount.showChart = true;
                                        goalsSelectedUsersCount.showAchievedGoal = false;
                                        goalsSelectedUsersCount.showAchievedGoalforSelected = false;
                                        goalsSelectedUsersCount.selectedGoalStatus = false;
                                        this.ParticipantOverAllGoalSelections.Add(goalsSelectedUsersCount);
                                    }

                                    // selectedParticipantgroup records the levels already handled
                                    // as comma-wrapped tokens. After levels 2 and 5 it reads
                                    // ",2,,5,". A search for ",1," cannot match inside ",11,", so
                                    // only whole values count as seen.
                                    var selectedParticipantgroup = "";
                                    this.TitleAchievedTarget = "Achieved / Target";
                                    this.TitleAchievedSelectors = "Achievers / Selectors";
                                    ObservableCollection<GQManagerViewResponse.GoalsSelectedUsersCount> ucount = new ObservableCollection<GQManagerViewResponse.GoalsSelectedUsersCount>();
                                    ObservableCollection<GQManagerViewResponse.ParticipantGoalSelection> ucount1 = new ObservableCollection<GQManagerViewResponse.ParticipantGoalSelection>();
                                    // The outer loop walks a snapshot and runs the inner loop only
                                    // the first time a level appears. The inner loop then emits
                                    // every row with that level, so rows come out grouped in order
                                    // of first appearance. For example, levels 3, 1, 3 produce
                                    // rows ordered 3, 3, 1.
                                    foreach (var x in this.ParticipantGoalSelections.ToList())
                                    {

                                        if (selectedParticipantgroup.IndexOf("," + x.targetLevel + ",") == -1)
                                        {
                                            selectedParticipantgroup = selectedParticipantgroup + "," + x.targetLevel + ",";
                                            double totalAchievedTarget = 0;
                                            foreach (GQManagerViewResponse.ParticipantGoalSelection y in this.ParticipantGoalSelections.Where(y => y.targetLevel == x.targetLevel).ToList())
                                            {
                                                // A new row is built instead of reusing y, so the
                                                // flags and chart set below belong only to the
                                                // regrouped collection.
                                                GQManagerViewResponse.ParticipantGoalSelection participant = new GQManagerViewResponse.ParticipantGoalSelection();
                                                participant.showChart = true;
                                                participant.showAchievedGoalforSelected = false;
                                                participant.selectedGoalStatus = false;
                                                participant.userId = y.userId;
                                                participant.userIdName = y.userIdName;
                                                participant.userName = y.userName;
                                                participant.organisation = y.organisation;

                                                // Matched by userId, so each participant shows their
                                                // own achieved and target values.
                                                foreach (var uitem in GQmList.participantGoalAchievement.ToList())
                                                {
                                                    // If one userId appears more than once, the last
                                                    // matching record wins.
                                                    if (uitem.userId == y.userId)
                                                    {
                                                        this.AchievedTargetTotalForByTeam = uitem.targetAchievedTill.Value;
                                                        this.TargetTotalForByTeam = (int)uitem.selectedTarget.Value;
                                                    }
                                                }
                                                // Shown as achieved over target, for example
                                                // "15/20".
                                                participant.TotalTargetString = this.AchievedTargetTotalForByTeam.ToString() + "/" + this.TargetTotalForByTeam.ToString();

                                                double achievedUserCount = this.AchievedTargetTotalForByTeam;
                                                double toatlusercount = this.TargetTotalForByTeam;
                                                // For 15 of 20 this gives 75. For 25 of 20 it gives
                                                // 125, which the next line caps to 100 so the ring
                                                // is never overfilled.
                                                totalAchievedTarget = (double)(achievedUserCount / toatlusercount) * 100;
                                                totalAchievedTarget = (totalAchievedTarget >= 100) ? 100 : totalAchievedTarget;
                                                List<ChartEntry> entries1 = new List<ChartEntry>();
                                                // Above zero, the entries are an orange slice equal
                                                // to the percentage plus, under 100, a grey slice for
                                                // the remainder. For 75 the ring is split 75 to 25. At
                                                // 100 the ring is all orange, and at zero or NaN it
                                                // is all grey.
                                                if (totalAchievedTarget > 0)
                                                {
                                                    entries1.Add(new ChartEntry(float.Parse(totalAchievedTarget.ToString()))
                                                    {
                                                        Color = SkiaSharp.SKColor.Parse("#f7931e")
                                                    });
                                                    if (totalAchievedTarget < 100)
                                                    {
                                                        entries1.Add(new ChartEntry(100 - float.Parse(totalAchievedTarget.ToString()))
                                                        {
                                                            Color = SkiaSharp.SKColor.Parse("#e0e0e0")
                                                        });
                                                    }
                                                }
                                                else
                                                {
                                                    entries1.Add(new ChartEntry(100)
                                                    {
                                                        Color = SkiaSharp.SKColor.Parse("#e0e0e0")
                                                    });
                                                }
                                                

                                                // The ring uses the same size and background as the
                                                // level donuts elsewhere in this method.
                                                var chartCount = new DonutChart()
                                                {
                                                    Entries = entries1,
                                                    MaxValue = 100,
                                                    MinValue = 0,
                                                    HoleRadius = 0.8f,
                                                    BackgroundColor = SkiaSharp.SKColors.Transparent,
                                                };
                                                participant.chartEntries = chartCount;
                                                ucount1.Add(participant);
                                            }


                                        }
                                    }
                                    double noOfUsersAchievedGoal = 0.0;
                                    // Builds one overall row per goal level, comparing achievers
                                    // with selectors. For example, 4 achievers of 5 selectors
                                    // shows "4/ 5" and a ring split 80 to 20. TargetTotal and
                                    // AchievedTargetTotal are overwritten here, so after the loop
                                    // they hold the last level's counts.
                                    foreach (var item in GQmList.goalsAchievedUsersCounts.ToList())
                                    {
                                        GQManagerViewResponse.GoalsSelectedUsersCount goalsSelectedUsersCount = new GQManagerViewResponse.GoalsSelectedUsersCount();
                                        goalsSelectedUsersCount.selectedLevel = item.selectedLevel;
                                        this.TargetTotal = item.noOfUsersSelectedGoal.Value;
                                        goalsSelectedUsersCount.showChart = true;
                                        goalsSelectedUsersCount.showAchievedGoal = false;
                                        goalsSelectedUsersCount.showAchievedGoalforSelected = false;
                                        goalsSelectedUsersCount.selectedGoalStatus = false;
                                        this.AchievedTargetTotal = item.noOfUsersAchievedGoal.Value;
                                        goalsSelectedUsersCount.TotalTargetString = this.AchievedTargetTotal.ToString() + "/ " + this.TargetTotal.ToString();

                                        double achievedUserCount = this.AchievedTargetTotal;
                                        double toatlusercount = this.TargetTotal;
                                        noOfUsersAchievedGoal = (double)(achievedUserCount / toatlusercount) * 100;
                                        noOfUsersAchievedGoal = (noOfUsersAchievedGoal >= 100) ? 100 : noOfUsersAchievedGoal;
                                        List<ChartEntry> entries1 = new List<ChartEntry>();
                                        if(noOfUsersAchievedGoal > 0)
                                        {
                                            entries1.Add(new ChartEntry(float.Parse(noOfUsersAchievedGoal.ToString()))
                                            {
                                                Color = SkiaSharp.SKColor.Parse("#f7931e")
                                            });
                                            if (noOfUsersAchievedGoal < 100)
                                            {
                                                entries1.Add(new ChartEntry(100 - float.Parse(noOfUsersAchievedGoal.ToString()))
                                                {
                                                    Color = SkiaSharp.SKColor.Parse("#e0e0e0")
                                                });
                                            }
                                        }
                                       else
                                        {
                                            entries1.Add(new ChartEntry(100)
                                            {
                                                Color = SkiaSharp.SKColor.Parse("#e0e0e0")
                                            });
                                        }

                                        var chartCount = new DonutChart()
                                        {
                                            Entries = entries1,
                                            MaxValue = 100,
                                            MinValue = 0,
                                            HoleRadius = 0.8f,
                                            BackgroundColor = SkiaSharp.SKColors.Transparent,
                                        };
                                        goalsSelectedUsersCount.chartEntries = chartCount;
                                        ucount.Add(goalsSelectedUsersCount);
                                    }
                                    // Both collections are replaced with the regrouped ones, which
                                    // drops the rows appended earlier in this layout. Replacing
                                    // them also raises the notifications that rebind the lists.
                                    this.ParticipantOverAllGoalSelections = ucount;
                                    this.ParticipantGoalSelections = ucount1;
                                    this.RewardsPoints = GQmList.managerEarnedPoints.ToString();
                                    // Uses 97 and 93 per row here, larger than in the selection
                                    // layout, so 4 rows give 388 and 372.
                                    this.GQleaderboardListHeight = this.ParticipantGoalSelections.Count > 0 ? this.ParticipantGoalSelections.Count * 97 : 0;
                                    this.GQOverAllleaderboardListHeight = this.ParticipantOverAllGoalSelections.Count > 0 ? this.ParticipantOverAllGoalSelections.Count * 93 : 0;
                                }
                                else
                                {

                                    // Between the selection and promotion deadlines this sets the
                                    // same flags as the layout after promotion. Each goal level's
                                    // chart here is built from participant targets summed per
                                    // level.
                                    this.AchievementGrid = true;
                                    this.AchievedCount = false;
                                    this.Participants = true;
                                    this.TitleSelectedGoal = false;
                                    this.TitleAchievedGoal = true;
                                    if (GQmList.isMinimumQualifierEnabled == true)
                                    {
                                        foreach (var item in GQmList.goalsAchievedUsersCounts.ToList())
                                        {
                                            this.NoOfUsersSelectedGoal = item.noOfUsersSelectedGoal.Value;
                                        }

                                        // Both target totals are summed across participants here.
                                        // For example, targets 10 and 20 with achievements 5 and
                                        // 12 give 17 of 30, which floors to 56 and is shown as
                                        // "56%".
                                        foreach (var item in GQmList.participantGoalAchievement.ToList())
                                        {
                                            this.AchievedTargetTotal = this.AchievedTargetTotal + item.targetAchievedTill.Value;
                                            this.TargetTotal = this.TargetTotal + (int)item.selectedTarget.Value;

                                            // Null MQ values are written back as 0 on the response
                                            // items. The sums below and the MQTarget string set
                                            // later then see 0 instead of null whenever this path
                                            // runs.
                                            if (item.mqTargetAchievedTill == null)
                                            {
                                                item.mqTargetAchievedTill = 0;
                                            }
                                            if (item.mqTarget == null)
                                            {
                                                item.mqTarget = 0;
                                            }
                                            this.AchievedMQTargetTotal = this.AchievedMQTargetTotal + item.mqTargetAchievedTill.Value;
                                            this.MQTargetTotal = this.MQTargetTotal + item.mqTarget.Value;
                                        }
                                        double totalachieved = this.AchievedTargetTotal;
                                        double totaltarget = this.TargetTotal;
                                       
                                        double addtoacheived = Math.Floor((totalachieved / totaltarget) * 100);
                                        this.totalAchievedPercentage = addtoacheived >= 100 ? "100%" : addtoacheived.ToString() + "%";

                                        double mqAchieved = this.AchievedMQTargetTotal;
                                        double mqTarget = this.MQTargetTotal;

                                        this.totalAchieved = this.AchievedTargetTotal.ToString();
                                        this.TargetValuedisplay = "/" + this.TargetTotal.ToString();
                                        double mqvalue = Math.Floor((mqAchieved / mqTarget) * 100);
                                        this.MQPercentage = mqvalue >= 100 ? "100%" : mqvalue.ToString() + "%";
                                        this.MQAchieved = this.AchievedMQTargetTotal.ToString();
                                        this.MQTotalTarget = "/" + this.MQTargetTotal.ToString();

                                        // These entries go into the same shared field list as on
                                        // the other minimum-qualifier path, again MQ first and
                                        // overall second.
                                        this.entries1.Add(new ChartEntry(float.Parse(((mqvalue >= 100) ? 100 : mqvalue).ToString()))
                                        {
                                            Color = SKColor.Parse("#ca8b2a")
                                        });
                                        this.entries1.Add(new ChartEntry(float.Parse(((addtoacheived >= 100) ? 100 : addtoacheived).ToString()))
                                        {
                                            Color = SKColor.Parse("#f7931e")
                                        });
                                        this.RadialChartValue = new RadialGaugeChart() { Entries = this.entries1, MaxValue = 100, MinValue = 0 };
                                    }
                                    // These percentages and charts are stored on the response
                                    // items. This layout binds its own per-level summaries built
                                    // further down, and GoalHeading ends naming the last goal
                                    // level.
                                    foreach (var item in GQmList.goalsAchievedUsersCounts.ToList())
                                    {
                                        double? result = (double?)item.noOfUsersAchievedGoal / item.noOfUsersSelectedGoal * 100;
                                        double result1 = result.Value;
                                        result1 = Math.Round(result1);
                                        item.Percentage = result1.ToString() + "%";

                                        item.BgColor = SkiaSharp.SKColors.Transparent;
                                        var entries1 = new List<ChartEntry>
    {
        new ChartEntry(float.Parse(result1.ToString()))
        {
            Color = SkiaSharp.SKColor.Parse("#d53a37")
        },
        new ChartEntry(100 - float.Parse(result1.ToString()))
        {
            Color = SkiaSharp.SKColor.Parse("#e0e0e0")
        }
      
    };

                                        var chartCount = new DonutChart()
                                        {
                                            Entries = entries1,
                                            MaxValue = 100,
                                            MinValue = 0,
                                            HoleRadius = 0.8f,
                                            BackgroundColor = SkiaSharp.SKColors.Transparent,
                                        };
                                        item.chartEntries = chartCount;
                                        this.GoalHeading = "Goal #" + item.selectedLevel.ToString();
                                    }
                                    this.GQSelectionLastDate = GQmList.goalSelectionLastDate.ToString("dd MMM yyyy");
                                    this.GQPromotionLastDate = GQmList.promotionLastDate.ToString("dd MMM yyyy");
                                    // Builds one summary per goal level from the participant
                                    // records rather than from the response's counts.
                                    foreach (var item in GQmList.goalsAchievedUsersCounts.ToList())
                                    {
                                        GQManagerViewResponse.GoalsAchievedUsersCount goalsAchievedUsersCount = new GQManagerViewResponse.GoalsAchievedUsersCount();
                                        Console.WriteLine(item);
                                        double achievedTarget = 0;
                                        double selectedTarget = 0;
                                        double achieve = 0;
                                        foreach (var item1 in GQmList.participantGoalAchievement.ToList())
                                        {
                                            double percentages = (item1.targetAchievedTill / item1.selectedTarget).Value;
                                            // Only participants whose selectedLevel matches this
                                            // goal level add to the sums.
                                            if (item1.selectedLevel == item.selectedLevel)
                                            {
                                                selectedTarget = selectedTarget +(int)  item1.selectedTarget.Value;
                                                achievedTarget = achievedTarget + item1.targetAchievedTill.Value;
                                                if (percentages >= 1)
                                                {
                                                    percentages = 1;
                                                }
                                            }
                                        }
                                        var totalAchieve = selectedTarget;
                                        var totalachievedCount = achievedTarget;
                                        // This sums achieved over summed target. Example: targets
                                        // 10 and 20 with achievements 5 and 10 give 15 of 30,
                                        // which is 50. No matching participants gives 0.
                                        achieve = totalAchieve > 0 ? ((totalachievedCount / totalAchieve) * 100) : 0;
                                        goalsAchievedUsersCount.BgColor = SkiaSharp.SKColors.Transparent;

                                        List<ChartEntry> entries1 = new List<ChartEntry>
    {
        new ChartEntry(float.Parse(achieve.ToString()))
        {
            Color = SkiaSharp.SKColor.Parse("#d53a37")
        },
        new ChartEntry(100 - float.Parse(achieve.ToString()))
        {
            Color = SkiaSharp.SKColor.Parse("#e0e0e0")
        }
      
    };

                                        var chartCount = new DonutChart()
                                        {
                                            Entries = entries1,
                                            MaxValue = 100,
                                            MinValue = 0,
                                            HoleRadius = 0.8f,
                                            BackgroundColor = SkiaSharp.SKColors.Transparent,
                                        };
                                        goalsAchievedUsersCount.chartEntries = chartCount;

                                        goalsAchievedUsersCount.selectedLevel = item.selectedLevel;

                                        // The summed target amounts are stored in the fields that
                                        // the selection layout uses for user counts, and the int
                                        // cast truncates toward zero. For example, targets 10 and
                                        // 20 with 5 and 10 achieved store 15 and 30.
                                        goalsAchievedUsersCount.noOfUsersAchievedGoal = (int)achievedTarget;
                                        goalsAchievedUsersCount.noOfUsersSelectedGoal = (int)selectedTarget;
                                        // The label rounds to the nearest whole number, so 66.67
                                        // becomes "67%", while the chart above keeps the unrounded
                                        // value.
                                        goalsAchievedUsersCount.Percentage = (Math.Round(achieve) )+ "%";
                                        // Added to the collection created at its declaration. The
                                        // response's own level list is not bound in this layout.
                                        this.GoalAchievedTarget.Add(goalsAchievedUsersCount);

                                    }
                                    Console.WriteLine();
                                    // The list height is fixed at 251, as in the other layouts,
                                    // whatever the number of summaries.
                                    this.GoalAchievedTargetListHeight = 251;
                                    this.GoalAchievedChartVisible = true;
                                    this.RewardsPointsFrame = true;
                                    this.GoalSelectionChartVisible = false;
                                    // Only this layout shows the promotion date frame and hides
                                    // the selection date frame.
                                    this.LastPromotionDateFrame = true;
                                    this.LastSelectionDateFrame = false;


                                    // Here targetLevel comes from the participant's selectedLevel,
                                    // so the regrouping below gathers participants by the goal
                                    // level they chose.
                                    foreach (var item in GQmList.participantGoalAchievement.ToList())
                                    {
                                        GQManagerViewResponse.ParticipantGoalSelection participantGoalSelection = new GQManagerViewResponse.ParticipantGoalSelection();
                                        participantGoalSelection.targetLevel = item.selectedLevel;
                                        participantGoalSelection.userName = item.userName;
                                        participantGoalSelection.organisation = item.organisation;
                                        participantGoalSelection.userId = item.userId;
                                        this.ParticipantGoalSelections.Add(participantGoalSelection);
                                    }

                                    foreach (var item in GQmList.goalsAchievedUsersCounts.ToList())
                                    {
                                        GQManagerViewResponse.GoalsSelectedUsersCount goalsSelectedUsersCount = new GQManagerViewResponse.GoalsSelectedUsersCount();
                                        goalsSelectedUsersCount.noOfUsersSelected = item.noOfUsersAchievedGoal;
                                        goalsSelectedUsersCount.selectedLevel = item.selectedLevel;
                                        goalsSelectedUsersCount.showAchievedGoalforSelected = false;
                                        goalsSelectedUsersCount.selectedGoalStatus = false;
                                        this.ParticipantOverAllGoalSelections.Add(goalsSelectedUsersCount);

                                    }
                                    // After this loop, GoalTarget and MQTarget hold the last
                                    // participant's values. An empty list leaves them unchanged,
                                    // and a null mqTarget gives an empty string.
                                    foreach (var item in GQmList.participantGoalAchievement.ToList())
                                    {
                                        this.GoalTarget = item.selectedTarget.ToString();
                                        this.MQTarget = item.mqTarget.ToString();
                                    }
                                    // This is the same comma-token regrouping as after the
                                    // promotion deadline, now keyed on the chosen goal level, with
                                    // one labelled ring per participant.
                                    var selectedParticipantgroup = "";
                                    this.TitleAchievedTarget = "Achieved / Target";
                                    this.TitleAchievedSelectors = "Achievers / Selectors";
                                    ObservableCollection<GQManagerViewResponse.GoalsSelectedUsersCount> ucount = new ObservableCollection<GQManagerViewResponse.GoalsSelectedUsersCount>();
                                    ObservableCollection<GQManagerViewResponse.ParticipantGoalSelection> ucount1 = new ObservableCollection<GQManagerViewResponse.ParticipantGoalSelection>();
                                    foreach (var x in this.ParticipantGoalSelections.ToList())
                                    {

                                        if (selectedParticipantgroup.IndexOf("," + x.targetLevel + ",") == -1)
                                        {
                                            selectedParticipantgroup = selectedParticipantgroup + "," + x.targetLevel + ",";
                                            double totalAchievedTarget = 0;
                                            foreach (GQManagerViewResponse.ParticipantGoalSelection y in this.ParticipantGoalSelections.Where(y => y.targetLevel == x.targetLevel).ToList())
                                            {
                                                GQManagerViewResponse.ParticipantGoalSelection participant = new GQManagerViewResponse.ParticipantGoalSelection();
                                                participant.showChart = true;
                                                participant.showAchievedGoalforSelected = false;
                                                participant.selectedGoalStatus = false;
                                                participant.userId = y.userId;
                                                participant.userIdName = y.userIdName;
                                                participant.userName = y.userName;
                                                participant.organisation = y.organisation;

                                                foreach (var uitem in GQmList.participantGoalAchievement.ToList())
                                                {
                                                    if (uitem.userId == y.userId)
                                                    {
                                                        this.AchievedTargetTotalForByTeam = uitem.targetAchievedTill.Value;
                                                        this.TargetTotalForByTeam = (int)uitem.selectedTarget.Value;
                                                    }
                                                }
                                                participant.TotalTargetString = this.AchievedTargetTotalForByTeam.ToString() + "/" + this.TargetTotalForByTeam.ToString();

                                                double achievedUserCount = this.AchievedTargetTotalForByTeam;
                                                double toatlusercount = this.TargetTotalForByTeam;
                                                totalAchievedTarget = (double)(achievedUserCount / toatlusercount) * 100;
                                                totalAchievedTarget = (totalAchievedTarget >= 100 )? 100 : totalAchievedTarget;
                                                List<ChartEntry> entries1 = new List<ChartEntry>();
                                                if (totalAchievedTarget > 0)
                                                {
                                                    entries1.Add(new ChartEntry(float.Parse(totalAchievedTarget.ToString()))
                                                    {
                                                        Color = SkiaSharp.SKColor.Parse("#f7931e")
                                                    });
                                                    if (totalAchievedTarget < 100)
                                                    {
                                                        entries1.Add(new ChartEntry(100 - float.Parse(totalAchievedTarget.ToString()))
                                                        {
                                                            Color = SkiaSharp.SKColor.Parse("#e0e0e0")
                                                        });
                                                    }
                                                }
                                                else
                                                {
                                                    entries1.Add(new ChartEntry(100)
                                                    {
                                                        Color = SkiaSharp.SKColor.Parse("#e0e0e0")
                                                    });
                                                }
                                                var chartCount = new DonutChart()
                                                {
                                                    Entries = entries1,
                                                    MaxValue = 100,
                                                    MinValue = 0,
                                                    HoleRadius = 0.8f,
                                                    BackgroundColor = SkiaSharp.SKColors.Transparent,
                                                };
                                                participant.chartEntries = chartCount;
                                                ucount1.Add(participant);
                                            }


                                        }
                                    }
                                    double noOfUsersAchievedGoal = 0.0;
                                    // Builds one overall row per goal level with achievers shown
                                    // against selectors, for example "4/ 5". TargetTotal and
                                    // AchievedTargetTotal again end holding the last level's
                                    // counts.
                                    foreach (var item in GQmList.goalsAchievedUsersCounts.ToList())
                                    {
                                        GQManagerViewResponse.GoalsSelectedUsersCount goalsSelectedUsersCount = new GQManagerViewResponse.GoalsSelectedUsersCount();
                                        goalsSelectedUsersCount.selectedLevel = item.selectedLevel;
                                        this.TargetTotal = item.noOfUsersSelectedGoal.Value;
                                        goalsSelectedUsersCount.showChart = true;
                                        goalsSelectedUsersCount.showAchievedGoal = false;
                                        goalsSelectedUsersCount.showAchievedGoalforSelected = false;
                                        goalsSelectedUsersCount.selectedGoalStatus = false;
                                        this.AchievedTargetTotal = item.noOfUsersAchievedGoal.Value;
                                        goalsSelectedUsersCount.TotalTargetString = this.AchievedTargetTotal.ToString() + "/ " + this.TargetTotal.ToString();

                                        double achievedUserCount = this.AchievedTargetTotal;
                                        double toatlusercount = this.TargetTotal;
                                        noOfUsersAchievedGoal = (double)(achievedUserCount / toatlusercount) * 100;
                                        noOfUsersAchievedGoal = (noOfUsersAchievedGoal >= 100) ? 100 : noOfUsersAchievedGoal;
                                        List<ChartEntry> entries1 = new List<ChartEntry>();
                                        if(noOfUsersAchievedGoal > 0)
                                        {
                                            entries1.Add(new ChartEntry(float.Parse((100).ToString()))
                                            {
                                                Color = SkiaSharp.SKColor.Parse("#f7931e")
                                            });
                                            if (noOfUsersAchievedGoal < 100)
                                            {
                                                entries1.Add(new ChartEntry(float.Parse(noOfUsersAchievedGoal.ToString()))
                                                {
                                                    Color = SkiaSharp.SKColor.Parse("#e0e0e0")
                                                });
                                            }
                                        }
                                        else
                                        {
                                            entries1.Add(new ChartEntry(100)
                                            {
                                                Color = SkiaSharp.SKColor.Parse("#e0e0e0")
                                            });
                                        }
                                      

                                        var chartCount = new DonutChart()
                                        {
                                            Entries = entries1,
                                            MaxValue = 100,
                                            MinValue = 0,
                                            HoleRadius = 0.8f,
                                            BackgroundColor = SkiaSharp.SKColors.Transparent,
                                        };
                                        goalsSelectedUsersCount.chartEntries = chartCount;
                                        ucount.Add(goalsSelectedUsersCount);
                                    }
                                    // Replacing both collections raises change notifications for
                                    // the new instances, and the list heights below are computed
                                    // from them.
                                    this.ParticipantOverAllGoalSelections = ucount;
                                    this.ParticipantGoalSelections = ucount1;
                                    this.RewardsPoints = GQmList.managerEarnedPoints.ToString();
                                    this.GQleaderboardListHeight = this.ParticipantGoalSelections.Count > 0 ? this.ParticipantGoalSelections.Count * 97 : 0;
                                    this.GQOverAllleaderboardListHeight = this.ParticipantOverAllGoalSelections.Count > 0 ? this.ParticipantOverAllGoalSelections.Count  * 93 : 0;
                                }

                            }
                            else
                            {
                                //failed
                                DependencyService.Get<ALNERIO.Achievo.DependencyServices.IToast>(DependencyFetchTarget.GlobalInstance).ShowToastMsg("failed");
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex);
                        }

                    }
                    else
                    {
                        //failed
                        DependencyService.Get<ALNERIO.Achievo.DependencyServices.IToast>(DependencyFetchTarget.GlobalInstance).ShowToastMsg("failed");
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            });
        }

        /// <summary>
        /// Pops the current page from the main page's navigation stack on the main thread. The
        /// returned observable emits one Unit and completes at once, before the pop finishes.
        /// </summary>
        IObservable<Unit> ExecuteBackButtonCommand()
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await App.Current.MainPage.Navigation.PopAsync();
            });
            return Observable.Return(Unit.Default);
        }


    }
}
