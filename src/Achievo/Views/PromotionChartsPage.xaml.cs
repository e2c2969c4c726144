/*
 * Sets up a view that draws a line chart from a view model's entries, with fixed styling and axis
 * settings.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microcharts.Maui;
using Microcharts;
using SkiaSharp;
using ALNERIO.Achievo.ViewModels;
using System;

namespace ALNERIO.Achievo.Views
{
    public partial class PromotionsChartsPage : ContentView
    {
        public PromotionsChartsPage()
        {
            // This must run first so that ChartView exists before its Chart is set below.
            InitializeComponent();

            // The chart reads its entries from this instance once, when the view is built.
            var vm = new PromotionsChartsPageViewModel();
            this.BindingContext = new PromotionsChartsPageViewModel();

            // The y-axis is fixed from 40 to 85 with at most 10 ticks on the left, and the curved
            // line animates in over three seconds.
            ChartView.Chart = new LineChart
            {
                Entries = vm.Entries,
                LineAreaAlpha = 0,
                LineMode = LineMode.Spline,
                PointMode = PointMode.Circle,
                LineSize = 7,
                IsAnimated = true,
                AnimationDuration = TimeSpan.FromSeconds(3),
                PointSize = 17,
                PointAreaAlpha = 0,
                MaxValue = 85,
                MinValue = 40,
                LabelOrientation = Orientation.Vertical,
                LabelTextSize = 22,
                ShowYAxisText = true,
                ShowYAxisLines = true,
                YAxisMaxTicks = 10,
                YAxisPosition = Position.Left,
            };
        }
    }
}
