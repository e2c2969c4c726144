/*
 * Draws two fixed values as rings of a radial gauge inside a content view.
 */
using Microcharts;
using Microcharts.Maui;
using SkiaSharp;

namespace ALNERIO.Achievo.Views;

public partial class CircularContent : ContentView
{
    /// <summary>
    /// Against the MaxValue of 100 set below, these fill 50% and 60% of their rings.
    /// </summary>
    ChartEntry[] target = {
        new ChartEntry(50) { Color = SKColor.Parse("#CA8B2A") }, // Brown for Min. Qualifier
        new ChartEntry(60) { Color = SKColor.Parse("#F7931E") } // Orange for Total Achieved
    };

    public CircularContent()
    {
        InitializeComponent();
        // Must follow InitializeComponent, which creates myChartView from the XAML.
        myChartView.Chart = new RadialGaugeChart()
        {
            Entries = target,
            LineSize = 30,
            MaxValue = 100 //To represent 100%
        };
    }

}
