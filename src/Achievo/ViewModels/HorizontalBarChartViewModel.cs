/*
 * Supplies a fixed, built-in data set for a Microcharts horizontal bar chart, with six labelled
 * entries and no loading from outside.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace ALNERIO.Achievo.ViewModels
{
    using global::Microcharts;
    using SkiaSharp;
    using System.Collections.Generic;

    public class HorizontalBarChartViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// A binding reads this list once; assigning a new list later does not notify bindings,
        /// because PropertyChanged is never raised.
        /// </summary>
        public List<ChartEntry> Entries { get; set; }
        public HorizontalBarChartViewModel()
        {
            // Values rise from 98 to 142, so the bars appear in ascending order.
            Entries = new List<ChartEntry>
            {
                new ChartEntry(98)
                {
                    // Every entry uses the same colour, so labels and values alone tell the bars
                    // apart.
                    Label = "Brand A",
                    Color = SKColor.Parse("#5b9bd5")
                },
                new ChartEntry(123)
                {
                    Label = "Brand B",
                    Color = SKColor.Parse("#5b9bd5")
                },
                new ChartEntry(135)
                {
                    Label = "Brand C",
                    Color = SKColor.Parse("#5b9bd5")
                },
                new ChartEntry(138)
                {
                    Label = "Brand D",
                    Color = SKColor.Parse("#5b9bd5")
                },
                new ChartEntry(140)
                {
                    Label = "Brand E",
                    Color = SKColor.Parse("#5b9bd5")
                },
                new ChartEntry(142)
                {
                    Label = "Brand F",
                    Color = SKColor.Parse("#5b9bd5")
            }

            };


        }

        /// <summary>
        /// Declared to satisfy INotifyPropertyChanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
