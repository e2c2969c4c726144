/*
 * Nested inside the promotion page, this plain mutable record groups ranking, achievement, chart
 * and colour values for one item.
 */
using ALNERIO.Achievo.ViewModels;
using Microsoft.Maui.Graphics;
using Microcharts;
using ReactiveUI.Maui;

namespace ALNERIO.Achievo.Views;

public partial class PromotionNewUI : ReactiveContentPage<PromotionNewUIViewModel>
{
    class DataItem
    {
        public string Name { get; set; }
        public string City { get; set; }
        public int Rank { get; set; }
        public int Achieved { get; set; }
        /// <summary>
        /// Holds a complete Microcharts Chart object, not a collection of entries.
        /// </summary>
        public Chart chartEntries { get; set; }
        public Color ProgressColor { get; set; }
        public double Percentage { get; set; }
    }
}
