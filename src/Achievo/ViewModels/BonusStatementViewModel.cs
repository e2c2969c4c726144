/*
 * Provides the bonus statement with a fixed list of five identical reward entries, built in the
 * constructor. Nothing is loaded from a service. The class is not a ReactiveObject, so assigning a
 * new RewardsItems collection raises no change notification.
 */
using System.Collections.ObjectModel;
using ALNERIO.Achievo.Models;
using static ALNERIO.Achievo.Models.BonusStatementModel;

namespace ALNERIO.Achievo.ViewModels
{
    public class BonusStatementViewModel
    {
        public ObservableCollection<RewardsItem> RewardsItems { get; set; }
        
        
        public BonusStatementViewModel()
        {
            // Each entry has the same title, date and 50 points.
            RewardsItems = new ObservableCollection<RewardsItem>
            {
                new RewardsItem { Title = "Promotion: Rewards Bonanza", Date = "15 Jul, 8:39 PM", Points = 50 },
                new RewardsItem { Title = "Promotion: Rewards Bonanza", Date = "15 Jul, 8:39 PM", Points = 50 },
                new RewardsItem { Title = "Promotion: Rewards Bonanza", Date = "15 Jul, 8:39 PM", Points = 50 },
                new RewardsItem { Title = "Promotion: Rewards Bonanza", Date = "15 Jul, 8:39 PM", Points = 50 },
                new RewardsItem { Title = "Promotion: Rewards Bonanza", Date = "15 Jul, 8:39 PM", Points = 50 },
            };
        }
    }
}
