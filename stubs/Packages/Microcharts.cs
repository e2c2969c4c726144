// Stands in for the NuGet package Microcharts (not served here): a small stand-in written from the
// app's calls. The charts hold their entries and settings; nothing is drawn
// here.
using SkiaSharp;

namespace Microcharts
{
    public enum Orientation
    {
        Horizontal,
        Vertical
    }

    /// <summary>
    /// Fewer members than Microcharts, which also has LineMode.Straight and PointMode.Square.
    /// </summary>
    public enum LineMode
    {
        Spline
    }

    public enum PointMode
    {
        Circle
    }

    public enum Position
    {
        Left
    }

    public class ChartEntry
    {
        public ChartEntry(float? value)
        {
            Value = value;
        }

        public float? Value { get; }

        public string Label { get; set; }

        public string ValueLabel { get; set; }

        public SKColor Color { get; set; }
    }

    public abstract class Chart
    {
        public IEnumerable<ChartEntry> Entries { get; set; } = Array.Empty<ChartEntry>();

        public SKColor BackgroundColor { get; set; } = SKColors.White;

        public SKColor LabelColor { get; set; } = SKColors.Gray;

        /// <summary>
        /// Stays 0 unless set in this stub, unlike Microcharts, whose MaxValue and MinValue getters
        /// also take the entries' highest and lowest values into account.
        /// </summary>
        public float MaxValue { get; set; }

        public float MinValue { get; set; }

        public float Margin { get; set; } = 20;

        public float LabelTextSize { get; set; } = 16;

        public float AnimationProgress { get; set; }

        public bool IsAnimated { get; set; } = true;

        public TimeSpan AnimationDuration { get; set; } = TimeSpan.FromSeconds(1.5);
    }

    /// <summary>The settings shared by the charts with axes and points (bar and line).</summary>
    public abstract class PointChart : Chart
    {
        public Orientation LabelOrientation { get; set; }

        public Orientation ValueLabelOrientation { get; set; }

        public bool ShowYAxisText { get; set; }

        public bool ShowYAxisLines { get; set; }

        public int YAxisMaxTicks { get; set; } = 5;

        public Position YAxisPosition { get; set; }

        public PointMode PointMode { get; set; }

        public float PointSize { get; set; } = 14;

        public byte PointAreaAlpha { get; set; } = 100;
    }

    public class BarChart : PointChart
    {
        public byte BarAreaAlpha { get; set; } = 32;

        public float CornerRadius { get; set; }
    }

    public class LineChart : PointChart
    {
        public LineMode LineMode { get; set; }

        public float LineSize { get; set; } = 3;

        public byte LineAreaAlpha { get; set; } = 32;
    }

    public class DonutChart : Chart
    {
        public float HoleRadius { get; set; } = 0.5f;
    }

    public class RadialGaugeChart : Chart
    {
        public float LineSize { get; set; } = 20;
    }
}
