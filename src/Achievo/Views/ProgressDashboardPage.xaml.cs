/*
 * Hosts the progress dashboard view by loading its XAML layout and binding it to a
 * ProgressDashboardViewModel.
 */
using ALNERIO.Achievo.ViewModels;
using SkiaSharp;
using Microsoft.Maui.Controls;
using Microcharts;
using SkiaSharp.Views.Maui.Controls;
using Microsoft.Maui;
using Microsoft.Maui.Controls.Xaml;

namespace ALNERIO.Achievo.Views;

public partial class ProgressDashboardPage : ContentView
{
    public ProgressDashboardPage()
    {
        InitializeComponent();
        // Each page instance gets its own view model.
        BindingContext = new ProgressDashboardViewModel();
    }
}
