/*
 * Integer balances and totals for one points account; accountId starts as an empty string rather
 * than null.
 */
namespace ALNERIO.Achievo.Models
{
    public class PointsSummary
    {
        public string accountId { get; set; } = "";

        public int beginningBalance { get; set; }

        public int endingBalance { get; set; }

        public int pendingBalance { get; set; }

        public int totalAdjusted { get; set; }

        public int totalEarned { get; set; }

        public int totalRedeemed { get; set; }
    }
}
