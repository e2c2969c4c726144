/*
 * Builds a fixed six-bar chart with single-letter labels and shows it in ChartView, which is
 * declared in the view's XAML. InitializeComponent has to run first so that ChartView exists
 * before its Chart is assigned.
 */
using Microcharts;
using SkiaSharp;

namespace ALNERIO.Achievo.Views;

public partial class YearlyPerformance : ContentView
{
    public List<ChartEntry> Entriesa { get; set; }
    public YearlyPerformance()
	{
        InitializeComponent();

        // The values are 35, 22, 10, 25, 25 and 8. The third bar is orange, the sixth blue and the
        // rest grey.
        Entriesa = new List<ChartEntry>()
        {
            new ChartEntry(35)
            {
                Label = "J",
                 
                Color = SKColor.Parse("#636363")
            },
            new ChartEntry(22)
            {
                 
                Label = "F",
                Color = SKColor.Parse("#636363")
            },
            new ChartEntry(10)
            {
                 
                Label = "M",
                Color = SKColor.Parse("#F86320")
            },
            new ChartEntry(25)
            {
                 
                Label = "A",
                Color = SKColor.Parse("#636363")
            },
            new ChartEntry(25)
            {
                Label = "M",
                Color = SKColor.Parse("#636363")
            },
            new ChartEntry(8)
            {
                 
                Label = "J",
                Color = SKColor.Parse("#18A0FB")
            },
        };
         
        // MaxValue fixes the scale at 50, so the bar for 35 fills 70% of the height. BarAreaAlpha
        // 0 hides the shaded area behind each bar.
        ChartView.Chart = new BarChart
        {

            Entries = Entriesa,
            BarAreaAlpha = 0,
            MaxValue = 50.0f,
            CornerRadius = 20,

            LabelOrientation = Orientation.Horizontal,
            LabelTextSize = 42,
            LabelColor = SKColor.Parse("#000"),

            BackgroundColor = SKColor.Parse("#FEF0E9")

        };
    }
}
