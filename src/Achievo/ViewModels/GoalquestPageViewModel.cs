/*
 * Drives a goal-quest screen. On construction it loads localized labels, fetches goal-quest data
 * for the given id and payload, and turns the response into visibility flags, a day count,
 * achievement percentages and a radial gauge chart. Two end dates from the response split time
 * into three phases: goal selection, where the user picks and submits a reward; a promotion phase,
 * where progress is shown; and a final phase that shows success or failure. Reward picks go
 * through ExecuteSelectedRewards and checkForSameRewardSelected, and Submit sends the single
 * selected reward to the service. Every goal label is built from the shared
 * AppConstants.ApiUrl.SelectedCultureTrans, which getLanguage sets first.
 */
using Acr.UserDialogs;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.DependencyServices;
using ALNERIO.Achievo.Models;
using static ALNERIO.Achievo.Models.GoalquestPageResponse;
using static ALNERIO.Achievo.Models.hubPageResponse;
using ALNERIO.Achievo.Service.Services;
using ALNERIO.Achievo.Service.Services.Networking;
using Mopups.Services;
using Newtonsoft.Json;

using Sentry;
using Microcharts;
using SkiaSharp;
using ReactiveUI;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Reactive;
using System.Reactive.Linq;
using System.Reflection;

namespace ALNERIO.Achievo.ViewModels
{
    /// <summary>
    /// All loading starts in the constructor, so a new instance begins fetching at once and fills
    /// its bound properties later, on the main thread.
    /// </summary>
    public class GoalquestPageViewModel : ReactiveUI.ReactiveObject
    {
        /// <summary>
        /// Each command wraps a private Execute method and drops the observable it returns.
        /// Exceptions thrown inside a command are sent to Sentry by subscriptions made at the end
        /// of the constructor.
        /// </summary>
        public ReactiveUI.ReactiveCommand<Unit, Unit> SubmitCommand { get; }
        public ReactiveUI.ReactiveCommand<Unit, Unit> ChangeCommand { get; }
        public ReactiveUI.ReactiveCommand<Unit, Unit> TheTabGoalCommand { get; }
        public ReactiveUI.ReactiveCommand<Unit, Unit> TheTabTeamCommand { get; }
        public ReactiveUI.ReactiveCommand<Unit, Unit> TheBackBtnCommand { get; }
        public ReactiveUI.ReactiveCommand<Unit, Unit> TheCancelCommand { get; }
        public ReactiveUI.ReactiveCommand<Unit, Unit> TheGQSelectedRewardCommand { get; set; }
        public RadialGaugeChart Chart { get; private set; }
        private string _CongratsText;
         public string CongratsText
        {
            get => _CongratsText;
            set => this.RaiseAndSetIfChanged(ref _CongratsText, value);
        }
        
        private string _WonText;
        public string WonText
        {
            get => _WonText;
            set => this.RaiseAndSetIfChanged(ref _WonText, value);
        }

        private string _RewardsPointsEarnedText;
        public string RewardsPointsEarnedText
        {
            get => _RewardsPointsEarnedText;
            set => this.RaiseAndSetIfChanged(ref _RewardsPointsEarnedText, value);
        }

        private string _NoRewardsText;
        public string NoRewardsText
        {
            get => _NoRewardsText;
            set => this.RaiseAndSetIfChanged(ref _NoRewardsText, value);
        }

        private string _lblPromotionalTexts;
        public string lblPromotionalTexts
        {
            get => _lblPromotionalTexts;
            set => this.RaiseAndSetIfChanged(ref _lblPromotionalTexts, value);
        }

        private string _LastDate;
        public string LastDate
        {
            get => _LastDate;
            set => this.RaiseAndSetIfChanged(ref _LastDate, value);
        }

        private string _DaysLeftText;
        public string DaysLeftText
        {
            get => _DaysLeftText;
            set => this.RaiseAndSetIfChanged(ref _DaysLeftText, value);
        }

        private string _SelectedGoalText;
        public string SelectedGoalText
        {
            get => _SelectedGoalText;
            set => this.RaiseAndSetIfChanged(ref _SelectedGoalText, value);
        }

        private string _change;
        public string change
        {
            get => _change;
            set => this.RaiseAndSetIfChanged(ref _change, value);
        }

        private string _GoalTargetText;
        public string GoalTargetText
        {
            get => _GoalTargetText;
            set => this.RaiseAndSetIfChanged(ref _GoalTargetText, value);
        }

        private string _MinimumQualifierText;
        public string MinimumQualifierText
        {
            get => _MinimumQualifierText;
            set => this.RaiseAndSetIfChanged(ref _MinimumQualifierText, value);
        }

        private string _SelectGoalBelowOption;
        public string SelectGoalBelowOption
        {
            get => _SelectGoalBelowOption;
            set => this.RaiseAndSetIfChanged(ref _SelectGoalBelowOption, value);
        }

        private string _cancelCommand;
        public string cancelCommand
        {
            get => _cancelCommand;
            set => this.RaiseAndSetIfChanged(ref _cancelCommand, value);
        }

        private string _submitCommand;
        public string submitCommand
        {
            get => _submitCommand;
            set => this.RaiseAndSetIfChanged(ref _submitCommand, value);
        }

        private string _AchievedText;
        public string AchievedText
        {
            get => _AchievedText;
            set => this.RaiseAndSetIfChanged(ref _AchievedText, value);
        }

        private string _GoalAchievement;
        public string GoalAchievement
        {
            get => _GoalAchievement;
            set => this.RaiseAndSetIfChanged(ref _GoalAchievement, value);
        }

        private string _TotalAchievedText;
        public string TotalAchievedText
        {
            get => _TotalAchievedText;
            set => this.RaiseAndSetIfChanged(ref _TotalAchievedText, value);
        }

        private string _GoalSelectedText;
        public string GoalSelectedText
        {
            get => _GoalSelectedText;
            set => this.RaiseAndSetIfChanged(ref _GoalSelectedText, value);
        }

        private string _RewardsPointsText;
        public string RewardsPointsText
        {
            get => _RewardsPointsText;
            set => this.RaiseAndSetIfChanged(ref _RewardsPointsText, value);
        }

        private string _GoalSelectedLabel;
        public string GoalSelectedLabel
        {
            get => _GoalSelectedLabel;
            set => this.RaiseAndSetIfChanged(ref _GoalSelectedLabel, value);
        }

        private string _YourTargetText;
        public string YourTargetText
        {
            get => _YourTargetText;
            set => this.RaiseAndSetIfChanged(ref _YourTargetText, value);
        }

        /// <summary>
        /// Gauge segments in drawing order: the minimum-qualifier segment, added only when the
        /// response has one, then the overall achievement segment. Both values are percentages
        /// capped at 100.
        /// </summary>
        List<global::Microcharts.ChartEntry> entries1 = new List<global::Microcharts.ChartEntry>();
        RadialGaugeChart? radialGaugeChart;
        /// <summary>
        /// Replaced as a whole once the response is processed, so the view redraws the gauge from
        /// the new chart object.
        /// </summary>
        public RadialGaugeChart? RadialChartValue
        {
            get => radialGaugeChart;
            set => this.RaiseAndSetIfChanged(ref radialGaugeChart, value);
        }
        /// <summary>
        /// Set by checkForSameRewardSelected. It is false when the reward chosen in the list
        /// matches the goal already saved, so the same goal cannot be submitted again.
        /// </summary>
        private bool submitBtnEnabled;
        public bool SubmitBtnEnabled
        {
            get => submitBtnEnabled;
            set => this.RaiseAndSetIfChanged(ref submitBtnEnabled, value);
        }
        private bool submitBtnVisible;
        public bool SubmitBtnVisible
        {
            get => submitBtnVisible;
            set => this.RaiseAndSetIfChanged(ref submitBtnVisible, value);
        }
        private bool cancelBtnVisible;
        public bool CancelBtnVisible
        {
            get => cancelBtnVisible;
            set => this.RaiseAndSetIfChanged(ref cancelBtnVisible, value);
        }
        private bool isButtonVisible;
        public bool IsButtonVisible
        {
            get => isButtonVisible;
            set => this.RaiseAndSetIfChanged(ref isButtonVisible, value);
        }

        /// <summary>
        /// The initial tab state matches what ExecuteTheTabGoalCommand sets: goal content shown and
        /// the goal tab highlighted.
        /// </summary>
        private bool showGoalTabContent = true;
        public bool ShowGoalTabContent
        {
            get => showGoalTabContent;
            set => this.RaiseAndSetIfChanged(ref showGoalTabContent, value);
        }
        private double selectedTotalAchievedTarget;
        public double SelectedTotalAchievedTarget
        {
            get => selectedTotalAchievedTarget;
            set => this.RaiseAndSetIfChanged(ref selectedTotalAchievedTarget, value);
        }
        private bool showTeamTabContent = false;
        public bool ShowTeamTabContent
        {
            get => showTeamTabContent;
            set => this.RaiseAndSetIfChanged(ref showTeamTabContent, value);
        }
        /// <summary>
        /// Hex color strings swapped by the two tab commands. The highlighted tab gets "#d6453e"
        /// and the other gets white.
        /// </summary>
        private string tabTeamColor = "#FFFFFF";
        public string TabTeamColor
        {
            get => tabTeamColor;
            set => this.RaiseAndSetIfChanged(ref tabTeamColor, value);
        }

        private string tabGoalColor = "#d6453e";
        public string TabGoalColor
        {
            get => tabGoalColor;
            set => this.RaiseAndSetIfChanged(ref tabGoalColor, value);
        }
        private ObservableCollection<TheGoalList> _goals;
        public ObservableCollection<TheGoalList> GoalsItems
        {
            get => _goals;
            set => this.RaiseAndSetIfChanged(ref _goals, value);
        }
        private ObservableCollection<LeagueItem> _teams;
        public ObservableCollection<LeagueItem> TeamsItems
        {
            get => _teams;
            set => this.RaiseAndSetIfChanged(ref _teams, value);
        }

        /// <summary>
        /// Auto-property used as backing storage. The setter below raises a change notification on
        /// every set, even when the value is the same.
        /// </summary>
        private string _lblPromotionalText { get; set; }
        
        public string PromotionalText
        {
            get
            {
                return _lblPromotionalText;
            }
            set
            {
                this._lblPromotionalText = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Same pattern as PromotionalText: every set notifies, whether or not the value changed.
        /// </summary>
        private string _lastSelectionDate { get; set; }
        public string LastSelectionDate
        {
            get
            {
                return _lastSelectionDate;
            }
            set
            {
                this._lastSelectionDate = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Holds the localized goal text plus "#" plus the target level of the reward chosen in the
        /// list, for example GoalText + "#3". checkForSameRewardSelected compares it with
        /// SelectedRewardGoalText, which uses the same format.
        /// </summary>
        private string currentSelectedTargetLevel = "";
        public string CurrentSelectedTargetLevel
        {
            get => currentSelectedTargetLevel;
            set => this.RaiseAndSetIfChanged(ref currentSelectedTargetLevel, value);
        }

        /// <summary>
        /// Exposes the assembly that contains App so bindings can resolve resources from it.
        /// </summary>
        public System.Reflection.Assembly SvgAssembly => typeof(App).GetTypeInfo().Assembly;

        private ObservableCollection<Reward> _rewards;
        public ObservableCollection<Reward> Rewards
        {
            get => _rewards;
            set => this.RaiseAndSetIfChanged(ref _rewards, value);
        }

        /// <summary>
        /// The reward saved on the server, taken from the response only when RewardSelected is true
        /// and SelectedRewards is present.
        /// </summary>
        SelectedRewards selectedReward;
        public SelectedRewards SelectedReward
        {
            get => selectedReward;
            set => this.RaiseAndSetIfChanged(ref selectedReward, value);
        }

        /// <summary>
        /// Target and points of the saved reward. They are filled from the response, and again
        /// after a successful submit, from the reward that was sent.
        /// </summary>
        private double selectedRewardsTarget;
        public double SelectedRewardsTarget
        {
            get => selectedRewardsTarget;
            set => this.RaiseAndSetIfChanged(ref selectedRewardsTarget, value);
        }
        public int selectedRewardsPoints;
        public int SelectedRewardsPoints
        {
            get => selectedRewardsPoints;
            set => this.RaiseAndSetIfChanged(ref selectedRewardsPoints, value);
        }

        /// <summary>
        /// Minimum-qualifier target. The constructor copies it into every reward so item templates
        /// can show it.
        /// </summary>
        public int selectedMQTarget;
        public int SelectedMQTarget
        {
            get => selectedMQTarget;
            set => this.RaiseAndSetIfChanged(ref selectedMQTarget, value);
        }

        private bool selectedGoalVisible;
        public bool SelectedGoalVisible
        {
            get => selectedGoalVisible;
            set => this.RaiseAndSetIfChanged(ref selectedGoalVisible, value);
        }

        private string _lastGoalDateSelection;
        public string lastGoalDateSelection
        {
            get => _lastGoalDateSelection;
            set => this.RaiseAndSetIfChanged(ref _lastGoalDateSelection, value);
        }

        private string _lastPromotionDateSelection;
        public string lastPromotionDateSelection
        {
            get => _lastPromotionDateSelection;
            set => this.RaiseAndSetIfChanged(ref _lastPromotionDateSelection, value);
        }

        private string _goalHeader;
        public string goalHeader
        {
            get => _goalHeader;
            set => this.RaiseAndSetIfChanged(ref _goalHeader, value);
        }

        private bool goalBlockVisible;
        public bool GoalBlockVisible
        {
            get => goalBlockVisible;
            set => this.RaiseAndSetIfChanged(ref goalBlockVisible, value);
        }

        private bool goalListVisible;
        public bool GoalListVisible
        {
            get => goalListVisible;
            set => this.RaiseAndSetIfChanged(ref goalListVisible, value);
        }

        private string bgSuccessFailure = "contest_image_1.png";
        public string BgSuccessFailure
        {
            get => bgSuccessFailure;
            set => this.RaiseAndSetIfChanged(ref bgSuccessFailure, value);
        }

        private bool successMessage;
        public bool SuccessMessage
        {
            get => successMessage;
            set => this.RaiseAndSetIfChanged(ref successMessage, value);
        }
        private bool failureMessage;
        public bool FailureMessage
        {
            get => failureMessage;
            set => this.RaiseAndSetIfChanged(ref failureMessage, value);
        }

        /// <summary>
        /// Phase flags. The constructor clears both before the data arrives and sets at most the
        /// one that matches the current time against the two end dates.
        /// </summary>
        private bool gqSelectionPeriodAlive;
        public bool GQSelectionPeriodAlive
        {
            get => gqSelectionPeriodAlive;
            set => this.RaiseAndSetIfChanged(ref gqSelectionPeriodAlive, value);
        }
        private bool promotionSelectionPeriodAlive = true;
        public bool PromotionSelectionPeriodAlive
        {
            get => promotionSelectionPeriodAlive;
            set => this.RaiseAndSetIfChanged(ref promotionSelectionPeriodAlive, value);
        }

        /// <summary>
        /// Whole days, truncated toward zero. It counts to the goal-selection end, and is replaced
        /// by the days to the promotion end while the promotion period is alive.
        /// </summary>
        private int daysLeft;
        public int DaysLeft
        {
            get => daysLeft;
            set => this.RaiseAndSetIfChanged(ref daysLeft, value);
        }
        private string _TargetValuedisplay;
        public string TargetValuedisplay
        {
            get => _TargetValuedisplay;
            set => this.RaiseAndSetIfChanged(ref _TargetValuedisplay, value);
        }

        /// <summary>
        /// Display strings for the progress block. The achieved values come from the response as
        /// text, and the percentages are floored and capped at "100%".
        /// </summary>
        private string _totalAchieved;
        public string totalAchieved
        {
            get => _totalAchieved;
            set => this.RaiseAndSetIfChanged(ref _totalAchieved, value);
        }

        private string _totalAchievedPercentage;
        public string totalAchievedPercentage
        {
            get => _totalAchievedPercentage;
            set => this.RaiseAndSetIfChanged(ref _totalAchievedPercentage, value);
        }

        private string _MQAchieved;
        public string MQAchieved
        {
            get => _MQAchieved;
            set => this.RaiseAndSetIfChanged(ref _MQAchieved, value);
        }

        private string _MQTarget;
        public string MQTarget
        {
            get => _MQTarget;
            set => this.RaiseAndSetIfChanged(ref _MQTarget, value);
        }

        private string _MQPercentage;
        public string MQPercentage
        {
            get => _MQPercentage;
            set => this.RaiseAndSetIfChanged(ref _MQPercentage, value);
        }

        private string _MQSelected;
        public string MQSelected
        {
            get => _MQSelected;
            set => this.RaiseAndSetIfChanged(ref _MQSelected, value);
        }

        /// <summary>
        /// Shown only when the response has a minimum qualifier, together with the matching gauge
        /// segment.
        /// </summary>
        private bool _isMqDotVisible;
        public bool isMqDotVisible
        {
            get => _isMqDotVisible;
            set => this.RaiseAndSetIfChanged(ref _isMqDotVisible, value);
        }

        /// <summary>
        /// Copied from IsMinimumQualifier and pushed into each reward's isMinQualifierVisible.
        /// </summary>
        private bool showMinQualifier = true;
        public bool ShowMinQualifier
        {
            get => showMinQualifier;
            set => this.RaiseAndSetIfChanged(ref showMinQualifier, value);
        }

        /// <summary>
        /// Paired tab flags. Each command sets the theme and normal variants of a tab to opposite
        /// values, so exactly one style of each tab is visible.
        /// </summary>
        public bool showTabTeamTheme;
        public bool ShowTabTeamTheme
        {
            get => showTabTeamTheme;
            set => this.RaiseAndSetIfChanged(ref showTabTeamTheme, value);
        }
        public bool showTabTeamNormal = true;
        public bool ShowTabTeamNormal
        {
            get => showTabTeamNormal;
            set => this.RaiseAndSetIfChanged(ref showTabTeamNormal, value);
        }

        public bool showTabGoalNormal;
        public bool ShowTabGoalNormal
        {
            get => showTabGoalNormal;
            set => this.RaiseAndSetIfChanged(ref showTabGoalNormal, value);
        }

        public bool showTabGaolTheme = true;
        public bool ShowTabGaolTheme
        {
            get => showTabGaolTheme;
            set => this.RaiseAndSetIfChanged(ref showTabGaolTheme, value);
        }
        private bool _goalAchievementVisibility;
        private bool _goalSelectedAccordionVisibility;

        /// <summary>
        /// Sets up the labels and commands synchronously. The data is fetched and applied
        /// asynchronously, so bound properties change after the constructor returns.
        /// </summary>
        public GoalquestPageViewModel(string id, string data)
        {
            try
            {
                #region GetLanguage
                // The method is async void but has no awaits, so it runs to completion here, and
                // SelectedCultureTrans is set before the goal texts below are built from it.
                getLanguage();
                #endregion
                // Initial layout: the goal list is shown and the submit and cancel buttons are
                // hidden until the response decides otherwise.
                SelectedGoalVisible = false;
                GoalListVisible = true;
                SubmitBtnVisible = CancelBtnVisible = false;
                try
                {
                    // Runs on the thread pool, so the constructor does not wait for the list setup
                    // or the network call.
                    Task.Run(async () =>
                    {
                        try
                        {
                            // Fills GoalsItems with two fixed entries labelled with the localized
                            // goal text and "#1" and "#2", and TeamsItems with one fixed league
                            // item.
                            var _goals = new ObservableCollection<TheGoalList>();
                            var testgoal = new TheGoalList();
                            testgoal.goal = AppConstants.ApiUrl.SelectedCultureTrans.GoalText + "#1";
                            testgoal.participants = 4;
                            _goals.Add(testgoal);
                            testgoal = new TheGoalList();
                            testgoal.goal = AppConstants.ApiUrl.SelectedCultureTrans.GoalText + "#2";
                            testgoal.participants = 5;
                            _goals.Add(testgoal);
                            GoalsItems = _goals;
                            var _teams = new ObservableCollection<LeagueItem>();
                            var testleagueitems = new LeagueItem();
                            testleagueitems.ImgSrc = "alnerio_coin.png";
                            testleagueitems.Username = "yes";
                            testleagueitems.OrganisationName = "org name";
                            testleagueitems.Result = 2;
                            testleagueitems.Rank = 1;
                            _teams.Add(testleagueitems);
                            TeamsItems = _teams;
                        }
                        catch (System.Exception e)
                        {
                            System.Console.WriteLine(e);
                        }
                        try
                        {
                            // All response handling runs on the main thread because it sets many
                            // bound properties and builds the chart.
                            MainThread.BeginInvokeOnMainThread(async () =>
                            {
                                try
                                {
                                    // Hides every phase-dependent block before the fetch, so
                                    // nothing from a stale phase shows while the request is
                                    // pending.
                                    GQSelectionPeriodAlive = PromotionSelectionPeriodAlive = goalSelectedAccordionVisibility = false;
                                    goalAchievementVisibility = SelectedGoalVisible = false;
                                    GoalBlockVisible = SuccessMessage = FailureMessage = false;
                                    // GetGoalQuestData returns null when the response is offline
                                    // data. The first member access below then throws, the empty
                                    // catch ends processing, and the flags stay as cleared above.
                                    GQResponseModel gqResponse = await GetGoalQuestData(id, data);

                                    #region Setting selected goal 
                                    // Copies the saved reward into the Selected* properties so the
                                    // selected-goal view can show its target, points, qualifier
                                    // and goal label.
                                    if (gqResponse.RewardSelected)
                                    {
                                        if (gqResponse.SelectedRewards != null)
                                        {
                                            SelectedReward = gqResponse.SelectedRewards;
                                            SelectedRewardsTarget = SelectedReward.Target;
                                            // Holds the qualifier target as text, or "" when there
                                            // is no qualifier, and guards the parse below.
                                            MQSelected = gqResponse.MinimumQualifier?.Target.ToString() ?? "";
                                            if (gqResponse.IsMinimumQualifier && !string.IsNullOrEmpty(MQSelected))
                                            {
                                                SelectedMQTarget = int.Parse(gqResponse.MinimumQualifier?.Target.ToString() ?? "0");
                                            }
                                            ShowMinQualifier = gqResponse.IsMinimumQualifier;
                                            SelectedRewardsPoints = SelectedReward.Points;
                                            // Uses the same GoalText + "#" + level format as
                                            // CurrentSelectedTargetLevel, so
                                            // checkForSameRewardSelected can compare the two
                                            // strings directly.
                                            SelectedRewardGoalText = AppConstants.ApiUrl.SelectedCultureTrans.GoalText + "#" + selectedReward.TargetLevel.ToString();
                                        }
                                    }
                                    #endregion

                                    #region Setting visibility and timer
                                    // Each of the three times is formatted and parsed back with
                                    // the same pattern. This drops fractions of a second and gives
                                    // an Unspecified kind, so ToUniversalTime treats it as local
                                    // time. For example, 14:05:30.750 local at +02:00 becomes
                                    // 12:05:30 UTC.
                                    var dt1 = gqResponse.GoalSelectionEndDate;
                                    dt1 = DateTime.ParseExact(dt1.ToString("dd MM yyyy HH:mm:ss"), "dd MM yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                                    var dt4 = dt1.ToUniversalTime();
                                    var dt2 = gqResponse.PromotionEndDate;
                                    dt2 = DateTime.ParseExact(dt2.ToString("dd MM yyyy HH:mm:ss"), "dd MM yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                                    var dt5 = dt2.ToUniversalTime();
                                    // The current time goes through the same round trip, so all
                                    // three compared values are whole-second UTC times.
                                    var dt3 = DateTime.Now;
                                    dt3 = DateTime.ParseExact(dt3.ToString("dd MM yyyy HH:mm:ss"), "dd MM yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                                    var dt6 = dt3.ToUniversalTime();
                                    // Whole days from now to the goal-selection end. It is
                                    // replaced below when the promotion period is running.
                                    this.DaysLeft = (dt4 - dt6).Days;
                                    // Stored as the text of the raw achievement value, while the
                                    // percentage is computed further down.
                                    totalAchieved = gqResponse.Achievement.ToString();
                                    double selectedTarget = 0;
                                    #region Show target here
                                    // Chooses the target the progress is measured against. With a
                                    // saved reward its target is used; otherwise the first
                                    // reward's target is used, so a first target of 500 shows "/
                                    // 500". With no rewards the display is "/ 0".
                                    if (gqResponse.SelectedRewards == null)
                                    {
                                        if (gqResponse.Rewards.Count > 0)
                                        {
                                            TargetValuedisplay = "/ " + gqResponse.Rewards[0].Target;
                                            selectedTarget = gqResponse.Rewards[0].Target;
                                        }
                                        else
                                        {
                                            TargetValuedisplay = "/ 0";
                                            selectedTarget = 0;
                                        }
                                    }else
                                    {
                                        selectedTarget = gqResponse.SelectedRewards.Target;
                                        TargetValuedisplay = "/ " + gqResponse.SelectedRewards.Target;
                                    }
                                    #endregion

                                    #region GQ and Promotion period visibility settings
                                    // Promotion phase: the goal-selection end has passed but the
                                    // promotion end has not. The list is hidden and the
                                    // achievement and selected-goal sections are shown.
                                    if (dt6 > dt4 && dt6 <= dt5)
                                    {
                                        goalSelectedAccordionVisibility = true;
                                        goalAchievementVisibility = true;
                                        GoalListVisible = false;
                                        // Re-reads the clock without the whole-second truncation
                                        // before checking the promotion end again.
                                        dt3 = DateTime.Now;
                                        if (dt3.ToUniversalTime() <= dt5)
                                        {
                                            PromotionSelectionPeriodAlive = true;
                                        }
                                    }
                                    else if (dt6 > dt5)
                                    {
                                        // Final phase, after the promotion end. It shows success
                                        // when the achievement reaches the chosen target, for
                                        // example 520 against 500, and failure otherwise.
                                        SuccessMessage = false;
                                        failureMessage = false;
                                        if (gqResponse.Achievement >= selectedTarget)
                                        {
                                            SuccessMessage = true;
                                            // Keeps the achieved value for the success message
                                            // only when the target was reached.
                                            SelectedTotalAchievedTarget = gqResponse.Achievement;
                                        }
                                        else if (gqResponse.Achievement < selectedTarget)
                                        {
                                            FailureMessage = true;
                                        }
                                    }
                                    else
                                    {
                                        // Selection phase: now is at or before the goal-selection
                                        // end. It checks that end again with an untruncated clock,
                                        // and falls back to the promotion end.
                                        dt3 = DateTime.Now;
                                        if (dt3.ToUniversalTime() <= dt4)
                                        {
                                            GQSelectionPeriodAlive = true;
                                        }
                                        else
                                        {
                                            dt3 = DateTime.Now;
                                            if (dt3.ToUniversalTime() <= dt5)
                                            {
                                                PromotionSelectionPeriodAlive = true;
                                            }
                                        }
                                        // With a reward already saved, the selected goal is shown
                                        // instead of the list. Without one, the list and its
                                        // submit and cancel buttons are shown.
                                        if (gqResponse.RewardSelected)
                                        {
                                            SelectedGoalVisible = true;
                                            GoalListVisible = false;
                                            cancelBtnVisible = submitBtnVisible = submitBtnVisible = false;
                                            
                                        }
                                        else
                                        {
                                            SelectedGoalVisible = false;
                                            GoalListVisible = SubmitBtnVisible = CancelBtnVisible = true;

                                        }
                                        // Runs after the check above, so its button settings take
                                        // precedence. With no rewards it shows the "no rewards"
                                        // text as a failure; otherwise it shows the goal block and
                                        // both buttons.
                                        if (gqResponse.Rewards.Count == 0)
                                        {
                                            NoRewardsText = AppConstants.ApiUrl.SelectedCultureTrans.NoRewardsFound;
                                            FailureMessage = true;
                                            SubmitBtnVisible = CancelBtnVisible = GoalBlockVisible = false;
                                        }
                                        else
                                        {
                                            NoRewardsText = AppConstants.ApiUrl.SelectedCultureTrans.MissedGoalText;
                                            FailureMessage = false;
                                            SubmitBtnVisible = CancelBtnVisible = GoalBlockVisible = true;
                                        }
                                    }
                                    #endregion
                                    #endregion
                                    // Whenever a qualifier object is present, its target is read
                                    // here regardless of IsMinimumQualifier, so every reward below
                                    // gets it.
                                    if (gqResponse.MinimumQualifier != null)
                                    {
                                        SelectedMQTarget = int.Parse(gqResponse.MinimumQualifier?.Target.ToString() ?? "0");
                                    }

                                    // Rewards already holds this collection from GetGoalQuestData.
                                    // Each reward then gets the qualifier visibility and target so
                                    // list items can render them.
                                    Rewards = gqResponse.Rewards;
                                    this.Rewards.ToList().ForEach(x =>
                                    {
                                        x.isMinQualifierVisible = this.ShowMinQualifier;
                                        x.SelectedMQTarget = this.SelectedMQTarget;
                                    });
                                    // Shows the goal-selection end as, for example, "05 Mar 2024",
                                    // in parentheses while goal selection is open.
                                    var dt7 = gqResponse.GoalSelectionEndDate;
                                    this.lastGoalDateSelection = dt7.ToString("dd MMM yyyy");
                                    if (this.GQSelectionPeriodAlive)
                                    {
                                        lastGoalDateSelection = "(" + this.lastGoalDateSelection + ")";
                                    }

                                    // While the promotion is alive, the day count and the shown
                                    // date switch to the promotion end.
                                    if (this.PromotionSelectionPeriodAlive)
                                    {
                                        DaysLeft = (dt5 - dt6).Days;
                                        lastGoalDateSelection = "(" + gqResponse.PromotionEndDate.ToString("dd MMM yyyy") + ")";
                                    }

                                    // Floored percentage of achievement against the chosen target.
                                    // For example, 45 against 60 gives 75 and shows "75%", while
                                    // 130 against 100 gives 130 and shows "100%".
                                    var overAllScore = Math.Floor(gqResponse.Achievement / selectedTarget * 100);
                                    totalAchievedPercentage = overAllScore >= 100 ? "100%" : overAllScore.ToString() + "%";
                                    var minqualifierScore = 0.0;
                                    // Without a qualifier the qualifier texts are cleared and no
                                    // qualifier segment is added to the gauge.
                                    if (gqResponse.IsMinimumQualifier == false)
                                    {
                                        MQTarget = string.Empty;
                                        MQPercentage = string.Empty;
                                        isMqDotVisible = false;
                                    }
                                    else
                                    {
                                        MQTarget = $"/ {gqResponse.MinimumQualifier.Target}";
                                        MQAchieved = gqResponse.MinimumQualifierAchieved.ToString();
                                        // The qualifier percentage is computed and floored the
                                        // same way as the overall score. For example, 80 achieved
                                        // against a target of 40 gives 200, shown as "100%".
                                        var scorePercent = (gqResponse.MinimumQualifierAchieved / gqResponse.MinimumQualifier.Target) * 100;
                                        minqualifierScore = Math.Floor((double)scorePercent);
                                        MQPercentage = minqualifierScore >= 100 ? "100%" : minqualifierScore.ToString() + "%";
                                        isMqDotVisible = true;
                                        // The qualifier segment is added first, with its value
                                        // capped at 100 to match the gauge's MaxValue.
                                        entries1.Add(new global::Microcharts.ChartEntry(minqualifierScore >= 100 ? 100 : (float)float.Parse(minqualifierScore.ToString()))
                                        {
                                            Color = SKColor.Parse("#ca8b2a")
                                        });
                                    }

                                    // The overall segment is always added, also capped at 100.
                                    entries1.Add(new global::Microcharts.ChartEntry(overAllScore >= 100 ? 100 : (float)float.Parse(overAllScore.ToString()))
                                    {
                                        Color = SKColor.Parse("#f7931e")
                                    });

                                    // A fixed 0 to 100 scale, so every segment is read as a
                                    // percentage.
                                    RadialChartValue = new RadialGaugeChart()
                                    {
                                        Entries = entries1,
                                        MaxValue = 100,
                                        MinValue = 0,
                                    };
                                }
                                catch (System.Exception)
                                {

                                }
                            });
                        }
                        catch (System.Exception e)
                        {
                            System.Console.WriteLine(e);
                        }
                    });
                }
                catch (System.Exception e)
                {
                    System.Console.WriteLine(e);
                }
                // Initialize the SubmitCommand
                SubmitCommand = ReactiveUI.ReactiveCommand.Create(() => { ExecuteSubmitCommand(); });
                // Initialize the ChangeCommand
                ChangeCommand = ReactiveUI.ReactiveCommand.Create(() => { ExecuteChangeCommand(); });
                // The tab, back and cancel commands call synchronous handlers that only set
                // properties or queue navigation.
                TheTabGoalCommand = ReactiveUI.ReactiveCommand.Create(() => { ExecuteTheTabGoalCommand(); });
                TheTabTeamCommand = ReactiveUI.ReactiveCommand.Create(() => { ExecuteTheTabTeamCommand(); });
                TheBackBtnCommand = ReactiveUI.ReactiveCommand.Create(() => { ExecuteTheBackBtnCommand(); });
                TheCancelCommand = ReactiveUI.ReactiveCommand.Create(() => { ExecuteTheCancelCommand(); });
                // Each subscription forwards a command's exceptions to Sentry. Without a
                // ThrownExceptions subscriber, ReactiveUI rethrows them on its default exception
                // handler.
                this.SubmitCommand.ThrownExceptions.Subscribe(ex =>
                {
                    SentrySdk.CaptureException(ex);
                });
                this.ChangeCommand.ThrownExceptions.Subscribe(ex =>
                {
                    SentrySdk.CaptureException(ex);
                });
                this.TheTabGoalCommand.ThrownExceptions.Subscribe(ex =>
                {
                    SentrySdk.CaptureException(ex);
                });
                this.TheTabTeamCommand.ThrownExceptions.Subscribe(ex =>
                {
                    SentrySdk.CaptureException(ex);
                });
                this.TheBackBtnCommand.ThrownExceptions.Subscribe(ex =>
                {
                    SentrySdk.CaptureException(ex);
                });
                this.TheCancelCommand.ThrownExceptions.Subscribe(ex =>
                {
                    SentrySdk.CaptureException(ex);
                });
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e);
            }
        }

        #region GetLanguage
		/// <summary>
		/// Loads the language list from the stored JSON and selects the entry whose CultureName
		/// matches the user's culture, ignoring case. If the culture is empty, it only logs to the
		/// console. If no entry matches, SelectedCultureTrans becomes null and the labels keep
		/// their previous values.
		/// </summary>
		async void getLanguage()
        {
            try
            {
                // Overwrites the shared MultiLanguage list each time a view model is created.
                AppConstants.ApiUrl.MultiLanguage = JsonConvert.DeserializeObject<List<Models.Language>>(AppConstants.ApiUrl.ApiLanguageJson);
                var _languages = AppConstants.ApiUrl.MultiLanguage;
                if (!string.IsNullOrEmpty(Global.userdata.culture))
                {
                    // Lower-cases both sides, so "en-US" and "EN-us" match. FirstOrDefault returns
                    // null when nothing matches.
                    AppConstants.ApiUrl.SelectedCultureTrans = _languages.Where(x=>x.CultureName.ToLower() == Global.userdata.culture.ToLower()).ToList().FirstOrDefault();
                     if (AppConstants.ApiUrl.SelectedCultureTrans != null)
                    {
                        lblPromotionalTexts = AppConstants.ApiUrl.SelectedCultureTrans.FirstDemoTrans;
                        LastDate = AppConstants.ApiUrl.SelectedCultureTrans.LastDateGoalSelectionTrans;
                        DaysLeftText = AppConstants.ApiUrl.SelectedCultureTrans.DaysLeftTrans;
                        SelectedGoalText = AppConstants.ApiUrl.SelectedCultureTrans.SelectedGoalTrans;
                        change = AppConstants.ApiUrl.SelectedCultureTrans.ChangeTrans;
                        GoalTargetText = AppConstants.ApiUrl.SelectedCultureTrans.GoalTarget;
                        MinimumQualifierText = AppConstants.ApiUrl.SelectedCultureTrans.MinQualifierTrans;
                        SelectGoalBelowOption = AppConstants.ApiUrl.SelectedCultureTrans.SelectGoalBelowOptionTrans;
                        cancelCommand = AppConstants.ApiUrl.SelectedCultureTrans.CancelBtnTrans;
                        submitCommand = AppConstants.ApiUrl.SelectedCultureTrans.SubmitTrans;
                        AchievedText = AppConstants.ApiUrl.SelectedCultureTrans.Achieved;
                        GoalSelectedText = AppConstants.ApiUrl.SelectedCultureTrans.GoalSelectedTrans;
                        GoalAchievement = AppConstants.ApiUrl.SelectedCultureTrans.GoalAchievementTrans;
                        YourTargetText = AppConstants.ApiUrl.SelectedCultureTrans.YourTargetTrans;
                        TotalAchievedText = AppConstants.ApiUrl.SelectedCultureTrans.TotalAchievedTrans;
                        RewardsPointsText = AppConstants.ApiUrl.SelectedCultureTrans.RewardsPointsTrans;
                        CongratsText = AppConstants.ApiUrl.SelectedCultureTrans.CongratsText;
                        WonText = AppConstants.ApiUrl.SelectedCultureTrans.WowText;
                        RewardsPointsEarnedText = AppConstants.ApiUrl.SelectedCultureTrans.RewardsPointsTrans;
                        NoRewardsText = AppConstants.ApiUrl.SelectedCultureTrans.MissedGoalText;
                        // Default label for the first goal, in the same GoalText + "#" + level
                        // format used elsewhere.
                        GoalSelectedLabel = AppConstants.ApiUrl.SelectedCultureTrans.GoalText+"#1";
                    }
                }
                else
                {
                    System.Console.WriteLine("failed language");
                }
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e);
            }
        }
        #endregion
        /// <summary>
        /// Switches to the team tab: it swaps the highlight colors and content visibility, and
        /// flips each tab's theme and normal flags to opposite values.
        /// </summary>
        private IObservable<Unit> ExecuteTheTabTeamCommand()
        {
            TabTeamColor = "#d6453e";
            TabGoalColor = "#FFFFFF";
            ShowGoalTabContent = false;
            ShowTeamTabContent = true;
            ShowTabTeamTheme = true;
            ShowTabTeamNormal = false;
            ShowTabGoalNormal = true;
            ShowTabGaolTheme = false;
            return Observable.Return(Unit.Default);
        }

        /// <summary>
        /// Navigation is queued on the main thread. The try only covers queuing, so errors inside
        /// PopAsync are not caught here.
        /// </summary>
        private IObservable<Unit> ExecuteTheBackBtnCommand()
        {
            try
            {
                MainThread.BeginInvokeOnMainThread(async() =>
                {
                    await Application.Current.MainPage.Navigation.PopAsync();
                });
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e);
            }
            return Observable.Return(Unit.Default);
        }
        /// <summary>
        /// Mirror of ExecuteTheTabTeamCommand. It restores the initial goal-tab state.
        /// </summary>
        private IObservable<Unit> ExecuteTheTabGoalCommand()
        {
            TabGoalColor = "#d6453e";
            TabTeamColor = "#FFFFFF";
            ShowGoalTabContent = true;
            ShowTeamTabContent = false;
            ShowTabTeamTheme = false;
            ShowTabTeamNormal = true;
            ShowTabGoalNormal = false;
            ShowTabGaolTheme = true;
            return Observable.Return(Unit.Default);
        }
        /// <summary>
        /// Leaves edit mode without saving: the selected goal is shown again and the list and
        /// buttons are hidden. List selections made in the meantime are not reset.
        /// </summary>
        private IObservable<Unit> ExecuteTheCancelCommand()
        {
            SelectedGoalVisible = true;
            GoalListVisible = SubmitBtnVisible = CancelBtnVisible = false; 
            return Observable.Return(Unit.Default);
        }
        /// <summary>
        /// Enters edit mode: it recomputes SubmitBtnEnabled from the current list selection, then
        /// shows the list and both buttons.
        /// </summary>
        private IObservable<Unit> ExecuteChangeCommand()
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    SelectedGoalVisible = false;
                    checkForSameRewardSelected();
                    GoalListVisible = SubmitBtnVisible = CancelBtnVisible = true;
                }
                catch (System.Exception e)
                {
                    System.Console.WriteLine(e);
                }
            });
            return Observable.Return(Unit.Default);
        }

        /// <summary>
        /// Switches to the selected-goal view before the request is sent, then validates and
        /// submits on the main thread. The view stays in that state whether or not the request
        /// succeeds.
        /// </summary>
        private IObservable<Unit> ExecuteSubmitCommand()
        {    
            SelectedGoalVisible = true;
            GoalListVisible = SubmitBtnVisible = CancelBtnVisible = false;

            MainThread.BeginInvokeOnMainThread(async () =>
            {
                // Reads the selected flags set by ExecuteSelectedRewards. Rewards that share a
                // target are all selected together.
                var userSelectedReward = Rewards.ToList().Where(x => x.selected).ToList();
                UserDialogs.Instance.ShowLoading(null);
                // Exactly one selected reward is required. Zero, or several rewards with the same
                // target, show the "no goal selected" toast instead.
                if(userSelectedReward.Count == 1)
                {
                    // Sends the reward id and its target level as text, the same level used in the
                    // goal label.
                    var service = await App.gqService.SetSelectedReward(userSelectedReward[0].Id, userSelectedReward[0].TargetLevel.ToString());
                    ObservableCollection<Reward> updateRewards = new ObservableCollection<Reward>();
                    // On OK the Selected* properties are updated from the submitted reward, so a
                    // later Change compares against the new goal.
                    if(service.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        UserDialogs.Instance.HideLoading();
                        SubmitBtnVisible = false;
                        SubmitBtnEnabled = true;
                        CancelBtnVisible = false;
                        SelectedRewardsPoints = userSelectedReward[0].Points;
                        SelectedRewardsTarget = userSelectedReward[0].Target;
                        SelectedRewardGoalText = AppConstants.ApiUrl.SelectedCultureTrans.GoalText + "#" + userSelectedReward[0].TargetLevel.ToString();
                        DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.GoalSelectedTrans);
                    }
                    else
                    {
                        UserDialogs.Instance.HideLoading();
                        DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.SomethigWentWrongTrans);
                    }
                }
                else
                {
                    UserDialogs.Instance.HideLoading();
                    DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.NoGoalSelectedTrans);
                }
                
            });
            return Observable.Return(Unit.Default);
        }

        /// <summary>
        /// Shown in the promotion phase together with the selected-goal accordion.
        /// </summary>
        public bool goalAchievementVisibility
        {
            get => _goalAchievementVisibility;
            set => this.RaiseAndSetIfChanged(ref _goalAchievementVisibility, value);
        }
        public bool goalSelectedAccordionVisibility
        {
            get => _goalSelectedAccordionVisibility;
            set => this.RaiseAndSetIfChanged(ref _goalSelectedAccordionVisibility, value);
        }
        /// <summary>
        /// Sets SubmitBtnEnabled to false when the goal chosen in the list matches the saved goal,
        /// comparing the two formatted goal labels.
        /// </summary>
        public async void checkForSameRewardSelected()
        {
            try
            {
                // When no choice has been recorded yet, it takes the first selected reward. With
                // nothing selected, indexing throws and the catch only logs, which leaves
                // SubmitBtnEnabled unchanged.
                if(string.IsNullOrEmpty(CurrentSelectedTargetLevel))
                {
                    var selectedRewardData = Rewards.ToList().Where(x => x.selected).ToList();
                    CurrentSelectedTargetLevel = AppConstants.ApiUrl.SelectedCultureTrans.GoalText + "#" + selectedRewardData[0].TargetLevel.ToString();
                }
                // For example, with SelectedRewardGoalText equal to GoalText + "#2" and level 2
                // chosen again, Submit is disabled; choosing level 3 enables it.
                if(SelectedRewardGoalText == CurrentSelectedTargetLevel)
                {
                    SubmitBtnEnabled = false;
                }else
                {
                    SubmitBtnEnabled = true;
                }
            }catch(System.Exception e)
            {
                System.Console.WriteLine(e);
            }
        }

        /// <summary>
        /// Called when the user taps a reward. It runs on the main thread, marks the reward's
        /// target as chosen, and updates the submit state.
        /// </summary>
        public async void ExecuteSelectedRewards(Reward selectedReward)
        {
            try
            {
               MainThread.BeginInvokeOnMainThread(() =>
                {
                    // The tapped reward is marked first, but the loop below clears every reward in
                    // the list. The final selection is decided by the target match that follows.
                    selectedReward.selected = true;
                    Rewards.ToList().ForEach(x => x.selected = false);
                    ObservableCollection<Reward> updateRewards = Rewards;
                    // Selects every reward whose Target equals the tapped one, so rewards with the
                    // same target are selected together.
                    Rewards.ToList().Where(x => x.Target.Equals(selectedReward.Target)).ToList().ForEach(x => x.selected = true);
                    // Recorded before checkForSameRewardSelected, which compares it with the saved
                    // goal's label.
                    CurrentSelectedTargetLevel = AppConstants.ApiUrl.SelectedCultureTrans.GoalText + "#" + selectedReward.TargetLevel.ToString();
                    checkForSameRewardSelected();
                    // Setting an empty collection and then the same instance back makes
                    // RaiseAndSetIfChanged raise two notifications. Assigning the same instance
                    // directly would be ignored as unchanged, and the list would not rebind to
                    // show the new flags.
                    Rewards = new ObservableCollection<Reward>();
                    Rewards = updateRewards;
                });
            }
            catch (System.Exception)
            {
               
            }

        }

        /// <summary>
        /// The saved goal's label, in GoalText + "#" + level format. It is set from the response
        /// and after a successful submit.
        /// </summary>
        private string _SelectedRewardGoalText;
        public string SelectedRewardGoalText
        {
            get => _SelectedRewardGoalText;
            set => this.RaiseAndSetIfChanged(ref _SelectedRewardGoalText, value);
        }

        private string _SelectedRewardTarget;
        public string SelectedRewardTarget
        {
            get => _SelectedRewardTarget;
            set => this.RaiseAndSetIfChanged(ref _SelectedRewardTarget, value);
        }

        private string _SelectedRewardMq;
        public string SelecteRewardMQ
        {
            get => _SelectedRewardMq;
            set => this.RaiseAndSetIfChanged(ref _SelectedRewardMq, value);
        }

        private string _SelectedRewardValue;
        public string SelectedRewardValue
        {
            get => _SelectedRewardValue;
            set => this.RaiseAndSetIfChanged(ref _SelectedRewardValue, value);
        }

        /// <summary>
        /// Fetches the raw response and deserializes it. On success it also sets Rewards, so the
        /// list has data before the constructor processes the phase logic.
        /// </summary>
        private async Task<GQResponseModel> GetGoalQuestData(string Guid, string payload)
        {
            var response = await App.gqService.GetGoalQuestData(Guid, payload);
            // When NetworkConnector reports offline content, a toast is shown, the app navigates
            // back, and the method returns null instead of parsing.
            if (NetworkConnector.CheckForOfflineData(response.Content))
            {
                DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.CachecTrans);
                NetworkConnector.NavigateToPreviousPage();
                return null;
            }
            // Rewards is assigned here and assigned again with the same instance in the
            // constructor, so that second assignment raises no notification.
            GQResponseModel gqResponse = JsonConvert.DeserializeObject<GQResponseModel>(response.Content);
            Rewards = gqResponse.Rewards;
            return gqResponse;
        }
    }
}
