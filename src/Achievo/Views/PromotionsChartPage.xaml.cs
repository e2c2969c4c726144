/*
 * Builds an animated spline line chart from a PromotionsChartPageViewModel's entries and shows it
 * in the ChartView element once the XAML layout has loaded.
 */
using ALNERIO.Achievo.ViewModels;
using Microcharts;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System;
using Microcharts.Maui;

namespace ALNERIO.Achievo.Views;

public partial class PromotionsChartPage : ContentView
{
    public PromotionsChartPage()
    {
        // This must run first so that ChartView exists before the chart is assigned.
        InitializeComponent();
        var viewModel = new PromotionsChartPageViewModel();
        BindingContext = new PromotionsChartPageViewModel();

        // The Y range is fixed at 40 to 85 instead of being derived from the entries.
        ChartView.Chart = new LineChart
        {
            Entries = viewModel.Entries,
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
