/*
 * Nests a RewardsItem type that holds one reward's title, its date as text, and its whole-number
 * points.
 */
namespace ALNERIO.Achievo.Models
{
    public class BonusStatementModel
    {
        public class RewardsItem
        {
            public string Title { get; set; }
            public string Date { get; set; }
            public int Points { get; set; }
        }
    }
}
