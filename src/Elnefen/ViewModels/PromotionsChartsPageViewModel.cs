/*
 * Supplies twelve monthly chart entries, January to December, all in the same colour, for a
 * Microcharts chart to bind to. The values range from 40 in December to 81 in April.
 */
using System.Collections.ObjectModel;
using ALNERIO.Achievo.Models;
using static ALNERIO.Achievo.Models.PromotionsModel;
using Microcharts;
using ReactiveUI;
using SkiaSharp;

namespace ALNERIO.Achievo.ViewModels
{
    public class PromotionsChartsPageViewModel
    {
        /// <summary>
        /// The class has no change notification, so replacing this collection will not update
        /// bindings. Changing its items in place does raise events.
        /// </summary>
        public ObservableCollection<ChartEntry> Entries { get; set; }

        public PromotionsChartsPageViewModel()
        {
            // The hex colour is parsed once per entry. A colour change has to be repeated on all
            // twelve lines to keep the bars uniform.
            Entries = new ObservableCollection<ChartEntry>
            {
                new ChartEntry(65) { Label = "Jan", Color = SKColor.Parse("#5b9bd5") },
                new ChartEntry(59) { Label = "Feb", Color = SKColor.Parse("#5b9bd5") },
                new ChartEntry(80) { Label = "Mar", Color = SKColor.Parse("#5b9bd5") },
                new ChartEntry(81) { Label = "Apr", Color = SKColor.Parse("#5b9bd5") },
                new ChartEntry(79) { Label = "May", Color = SKColor.Parse("#5b9bd5") },
                new ChartEntry(76) { Label = "Jun", Color = SKColor.Parse("#5b9bd5") },
                new ChartEntry(70) { Label = "Jul", Color = SKColor.Parse("#5b9bd5") },
                new ChartEntry(68) { Label = "Aug", Color = SKColor.Parse("#5b9bd5") },
                new ChartEntry(62) { Label = "Sep", Color = SKColor.Parse("#5b9bd5") },
                new ChartEntry(56) { Label = "Oct", Color = SKColor.Parse("#5b9bd5") },
                new ChartEntry(55) { Label = "Nov", Color = SKColor.Parse("#5b9bd5") },
                new ChartEntry(40) { Label = "Dec", Color = SKColor.Parse("#5b9bd5") }
            };
        }
    }
}
