/*
 * Builds a page that shows a Microcharts bar chart, taking its entries from a new view model and
 * setting the chart's style in code.
 */
using System;
using ALNERIO.Achievo.ViewModels;
using Microcharts;
using Microsoft.Maui.Controls;
using SkiaSharp;

namespace ALNERIO.Achievo.Views
{
    public partial class HorizontalBarChart : ContentPage
    {
        public HorizontalBarChart()
        {
            // InitializeComponent must run first, because ChartView is created from the XAML
            // markup and is not set before this call.
            InitializeComponent();

            var viewModel = new HorizontalBarChartViewModel();

            // The axis is pinned to the range 0 to 160 instead of following the entry values, so
            // the scale stays the same whatever the data.
            ChartView.Chart = new BarChart
            {
                Entries = viewModel.Entries,
                BarAreaAlpha = 0,
                Margin = 20,
                IsAnimated = true,
                AnimationDuration = TimeSpan.FromSeconds(3),
                AnimationProgress = 2,
                MaxValue = 160,
                MinValue = 0,
                LabelOrientation = Orientation.Vertical,

                LabelTextSize = 22,
                LabelColor = SKColor.Parse("#000"),

                ShowYAxisText = true, // Enable Y-axis labels
                BackgroundColor = SKColor.Parse("#fff"),

                ShowYAxisLines = true,
                YAxisMaxTicks = 9,
                YAxisPosition = Position.Left
            };

        }
    }
}
