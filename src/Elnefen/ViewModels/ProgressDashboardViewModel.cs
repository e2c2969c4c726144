/*
 * Holds a fixed list of four label and value pairs for a progress dashboard to bind to. The
 * constructor fills it once, and nothing in this class changes it afterwards.
 */
using System.Collections.ObjectModel;
using ALNERIO.Achievo.Models;
using static ALNERIO.Achievo.Models.PromotionsModel;

namespace ALNERIO.Achievo.ViewModels
{
    public class ProgressDashboardViewModel
    {
        public ObservableCollection<DataItems> Datas { get; set; }

        public ProgressDashboardViewModel()
        {
            Datas = new ObservableCollection<DataItems>
            {
                new DataItems
                {
                    // Values are strings, so the percentage entry carries its own "%" sign and no
                    // number formatting happens here.
                    label = "Points Earned",
                    value = "2460"
                },
                new DataItems
                {
                    label = "Game Token",
                    value = "3"
                },
                new DataItems
                {
                    label = "Sales Unit",
                    value = "1157"
                },
                new DataItems
                {
                    label = "% of Eligible SKUs sold",
                    value = "62%"
                }
            };
        }
    }
}
