/*
 * Models a goal promotion page. GQResponseModel carries the promotion and goal-selection dates,
 * the achievement, the offered Rewards, the chosen SelectedRewards and a MinimumQualifier target.
 * Reward adds local flags and translated labels on top of the server fields. TheGoalList pairs a
 * goal label with a participant count. GameIndividualResponseModel stands apart, holding a room
 * id, a date range and a maximum point value.
 */
using ALNERIO.Achievo.Constants;
using System.Collections.ObjectModel;

namespace ALNERIO.Achievo.Models
{
    public class GoalquestPageResponse
    {
        public class GQResponseModel
        {
            public string? Id { get; set; }

            public string? WindowState { get; set; }

            public string? DisplayName { get; set; }

            public SelectedRewards? SelectedRewards { get; set; }

            public bool RewardSelected { get; set; }

            /// <summary>
            /// IsMinimumQualifier starts true and MinimumQualifierAchieved starts at 0, so these
            /// values hold when the reply omits them.
            /// </summary>
            public bool IsMinimumQualifier { get; set; } = true;

            public bool ShowDetailedRewards { get; set; }

            public DateTime PromotionStartDate { get; set; }

            public DateTime PromotionEndDate { get; set; }
            
            public DateTime GoalSelectionStartDate { get; set; }

            public DateTime GoalSelectionEndDate { get; set; }

            public double Achievement { get; set; }

            /// <summary>
            /// Typed object, so Newtonsoft.Json picks the runtime type from the token, either a
            /// primitive value or a JToken. Readers must test or cast it; the same applies to
            /// MinimumQualifierId and MQEndDate.
            /// </summary>
            public object? LastUpdated { get; set; }

            public string? HtmlContent { get; set; }

            public double? Baseline { get; set; }

            public double? MinimumQualifierAchieved { get; set; } = 0;

            public ObservableCollection<Reward>? Rewards { get; set; }

            public object? MinimumQualifierId { get; set; }

            public MinimumQualifier? MinimumQualifier { get; set; }

            public object? MQEndDate { get; set; }
        }

        public class MinimumQualifier
        {
            public double? Target { get; set; } = 0;

            public int? TargetLevel { get; set; } = 0;
        }

        /// <summary>
        /// Repeats Reward's server fields without its local flags or labels.
        /// </summary>
        public class SelectedRewards
        {
            public string? Id { get; set; }

            public int TargetLevel { get; set; }

            public int Target { get; set; }

            public int Points { get; set; }

            public string? RewardDescription { get; set; }

            public string? ImageUrl { get; set; }

        }
    }
    
    public class GameIndividualResponseModel
    {
        public string? roomId { get; set; }
        public DateTime startDate { get; set; }
        public DateTime endDate { get; set; }
        public int maxEarnedPoints { get; set; }
    }
    
    public class Reward
    {
        public string? Id { get; set; }

        public int TargetLevel { get; set; }

        public int Target { get; set; }

        public int Points { get; set; }

        public string? RewardDescription { get; set; }

        public string? ImageUrl { get; set; }

        public bool selected { get; set; }

        public bool isMinQualifierVisible { get; set; }
        
        public int SelectedMQTarget { get; set; }

        /// <summary>
        /// The inverse of selected, recomputed on each read. Reward raises no change notification,
        /// so a view sees a new value only when it rebinds.
        /// </summary>
        public bool isButtonVisible
        {
            get
            {
                return !selected;
            }
        }

        /// <summary>
        /// Built from TargetLevel on each read; for example, TargetLevel 3 gives "Goal #3". This
        /// text is fixed English, unlike the labels below.
        /// </summary>
        public string goalHeader
        {
            get
            {
                return "Goal #" + TargetLevel.ToString();
            }           
        }
        /// <summary>
        /// Read once from the current culture's translations when each Reward is created. These
        /// labels have no English fallback, unlike those in GQManagerViewResponse.
        /// </summary>
        public string GoalTargetText { get; set; } = AppConstants.ApiUrl.SelectedCultureTrans.GoalTarget;
        public string MinQualText { get; set; } = AppConstants.ApiUrl.SelectedCultureTrans.MinQualifierTrans;
        public string RewardsText { get; set; } = AppConstants.ApiUrl.SelectedCultureTrans.RewardsPointsTrans;    
    }

    public class TheGoalList
    {
        /// <summary>
        /// goal starts as an empty string, not null.
        /// </summary>
        public string goal { get; set; } = "";

        public int participants { get; set; }
    }
}
