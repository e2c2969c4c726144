/*
 * Models a manager's view of a goal promotion as read by Newtonsoft.Json. GQManagerList is the
 * root: it holds counts, dates and two participant lists, plus per-level summaries of users who
 * selected or achieved a goal. Several types also carry members with no JSON attribute, such as
 * Microcharts charts, SkiaSharp colors, percentages and labels. Newtonsoft.Json fills these only
 * if the reply has keys with matching names; otherwise they keep their initial values. The label
 * members read translated text from AppConstants.ApiUrl.SelectedCultureTrans when each object is
 * constructed.
 */
using ALNERIO.Achievo.Constants;
using Microcharts;
using Newtonsoft.Json;
using SkiaSharp;
using System.Collections.ObjectModel;

namespace ALNERIO.Achievo.Models
{
    public class GQManagerViewResponse
    {
        /// <summary>
        /// Summary for one selected level: how many users picked that goal and how many reached it.
        /// </summary>
        public class GoalsAchievedUsersCount
        {
            [JsonProperty(PropertyName = "selectedLevel")]
            public int? selectedLevel { get; set; }
            [JsonProperty(PropertyName = "noOfUsersSelectedGoal")]
            public int? noOfUsersSelectedGoal { get; set; }
            [JsonProperty(PropertyName = "noOfUsersAchievedGoal")]
            public int? noOfUsersAchievedGoal { get; set; }
            /// <summary>
            /// These four have no initializer, so they stay null unless the JSON has matching names
            /// or other code sets them.
            /// </summary>
            public double? countOfUsers { get; set; }
            public string? Percentage { get; set; }
            public Chart? chartEntries { get; set; }
            public SKColor? BgColor { get; set; }
            /// <summary>
            /// Set once when the object is constructed, so a later culture change does not alter
            /// existing objects; a null or empty translation falls back to the English text.
            /// </summary>
            public string lblTotalAchieved { get; set; } = string.IsNullOrEmpty(AppConstants.ApiUrl.SelectedCultureTrans.TotalAchievedTrans) ? "Total Achieved" : AppConstants.ApiUrl.SelectedCultureTrans.TotalAchievedTrans;
        }

        /// <summary>
        /// Unlike the achieved summary, every member here has a default. An entry whose keys are
        /// missing still has 0 counts, "0%", an empty DonutChart and a default SKColor.
        /// </summary>
        public class GoalsSelectedUsersCount
        {
            [JsonProperty(PropertyName = "selectedLevel")]
            public int? selectedLevel { get; set; } = 0;
            [JsonProperty(PropertyName = "noOfUsersSelected")]
            public int? noOfUsersSelected { get; set; } = 0;
            public double? countOfUsers { get; set; } = 0;
            public string? Percentage { get; set; } = "0%";
            public Chart? chartEntries { get; set; } = new DonutChart();
            public SKColor? BgColor { get; set; } = new SKColor();
            public bool? showChart { get; set; } = false;
            public bool? showAchievedGoal { get; set; } = true;
            public bool? showAchievedGoalforSelected { get; set; } = true;
            public bool? selectedGoalStatus { get; set; } = false;
            public int? AchievedTarget { get; set; } = 0;
            public string? TotalTargetString { get; set; } = "";
            public double? TotalTarget { get; set; } = 0;
            /// <summary>
            /// Uses the same construction-time lookup and English fallback as lblTotalAchieved.
            /// </summary>
            public string? lblParticipantSelectedGoal { get; set; } = string.IsNullOrEmpty(AppConstants.ApiUrl.SelectedCultureTrans.TextParticipantSelectedGoal) ? "Participant Selected Goal" : AppConstants.ApiUrl.SelectedCultureTrans.TextParticipantSelectedGoal;
        }

        /// <summary>
        /// One participant's progress: the chosen level and target, how far they got, and the
        /// mqTarget pair with its own progress.
        /// </summary>
        public class ParticipantGoalAchievement
        {
            [JsonProperty(PropertyName = "userId")]
            public string? userId { get; set; }
            
            [JsonProperty(PropertyName = "userIdName")]
            public string? userIdName { get; set; }

            [JsonProperty(PropertyName = "userName")]
            public string ? userName { get; set; }

            [JsonProperty(PropertyName = "organisation")]
            public string? organisation { get; set; }

            [JsonProperty(PropertyName = "selectedLevel")]
            public int? selectedLevel { get; set; }

            [JsonProperty(PropertyName = "selectedTarget")]
            public double? selectedTarget { get; set; } = 0;

            [JsonProperty(PropertyName = "targetAchievedTill")]
            public int? targetAchievedTill { get; set; } = 0;

            [JsonProperty(PropertyName = "mqTarget")]
            public int? mqTarget { get; set; } = 0;

            [JsonProperty(PropertyName = "mqTargetAchievedTill")]
            public int? mqTargetAchievedTill { get; set; } = 0;

            /// <summary>
            /// Returns "Not Selected" only when selectedLevel is null, otherwise the level as text.
            /// For example, level 2 gives "2". selectedLevel has no default, so a missing key also
            /// yields "Not Selected".
            /// </summary>
            public string GoalNotSelectedStatus
            {
                get
                {
                    return selectedLevel == null ? "Not Selected" : selectedLevel.ToString();
                }
            }
        }
       
        /// <summary>
        /// A participant's goal choice. Unlike ParticipantGoalAchievement, every member starts with
        /// a value: strings start empty and numbers start at 0.
        /// </summary>
        public class ParticipantGoalSelection
        {
            [JsonProperty(PropertyName = "userId")]
            public string? userId { get; set; } = "";

            [JsonProperty(PropertyName = "userIdName")]
            public string? userIdName { get; set; } = "";

            [JsonProperty(PropertyName = "userName")]
            public string? userName { get; set; } = "";

            [JsonProperty(PropertyName = "organisation")]
            public string? organisation { get; set; } = "";

            [JsonProperty(PropertyName = "targetLevel")]
            public int? targetLevel { get; set; } = 0;

            [JsonProperty(PropertyName = "target")]
            public int? target { get; set; } = 0;

            [JsonProperty(PropertyName = "mqTarget")]
            public int? mqTarget { get; set; } = 0;

            public Chart? chartEntries { get; set; } = new DonutChart();
            public bool? showChart { get; set; } = false;
            public bool? showAchievedGoalforSelected { get; set; } = true;
            public bool? selectedGoalStatus { get; set; } = false;
            public int? AchievedTarget { get; set; } = 0;
            public string? TotalTargetString { get; set; } = "";
            public double? TotalTarget { get; set; } = 0;

            /// <summary>
            /// Because targetLevel starts at 0, a reply without that key shows "0". Only an
            /// explicit JSON null gives "Not Selected".
            /// </summary>
            public string GoalNotSelectedStatus
            {
                get
                {
                    return targetLevel == null ? "Not Selected" : targetLevel.ToString();
                }
            }
        }

        /// <summary>
        /// Root of the manager view reply: paired counts (selected or not, achieved or not) sit
        /// beside the matching participant collections. ObservableCollection raises change events,
        /// so views bound to these lists see items added or removed later.
        /// </summary>
        public class GQManagerList
        {
            public bool canSelectTarget { get; set; }
            public int goalSelectedParticipantCount { get; set; }
            public int goalNotSelectedParticipantCount { get; set; }
            /// <summary>
            /// The collections here have no initializer, so each is null when the JSON omits it,
            /// not empty.
            /// </summary>
            public ObservableCollection<ParticipantGoalSelection> participantGoalSelection { get; set; }
            /// <summary>
            /// Starts at default(DateTime), which is DateTime.MinValue, rather than null. A missing
            /// key therefore reads as MinValue, while an explicit JSON null does set null.
            /// </summary>
            public DateTime? mqLastDate { get; set; } = default(DateTime);
            public DateTime goalSelectionLastDate { get; set; }
            public int participantsAchievedTargetCount { get; set; }
            public int participantsNotAchievedTargetCount { get; set; }
            public ObservableCollection<ParticipantGoalAchievement> participantGoalAchievement { get; set; }
            public int managerEarnedPoints { get; set; }
            public bool isMinimumQualifierEnabled { get; set; }
            public DateTime promotionLastDate { get; set; }
            /// <summary>
            /// Here countOfUsers is int?, while the per-level summaries use double?.
            /// </summary>
            public int? countOfUsers { get; set; }
            public string? Percentage { get; set; }
            public Chart? chartEntries { get; set; }
            public SKColor? BgColor { get; set; }
            [JsonProperty(PropertyName = "goalsSelectedUsersCounts")]
            public ObservableCollection<GoalsSelectedUsersCount> goalsSelectedUsersCounts { get; set; }
            [JsonProperty(PropertyName = "goalsAchievedUsersCounts")]
            public ObservableCollection<GoalsAchievedUsersCount> goalsAchievedUsersCounts { get; set; }
        }
    }

}
