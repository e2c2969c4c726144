/*
 * Holds one chart data point with a label, a value label and a colour; the numeric value is
 * private and set only by the constructor.
 */
using SkiaSharp;

namespace ALNERIO.Achievo.Microcharts
{
    class Entry
    {
        private float v;

        public Entry(float v)
        {
            this.v = v;
        }

        public string Label { get; set; }

        public object ValueLabel { get; set; }

        public SKColor Color { get; set; }
    }
}
