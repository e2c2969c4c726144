// Stands in for the NuGet package Microcharts.Maui (not served here): a small stand-in written from
// the app's calls. ChartView holds its chart; nothing is drawn here.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;

// The app's XAML names the package's own assembly, which does not exist here. XamlC and the runtime
// XAML inflator find these types only through an XmlnsDefinition for that exact xmlns string.
[assembly: XmlnsDefinition("clr-namespace:Microcharts.Maui;assembly=Microcharts.Maui", "Microcharts.Maui")]

namespace Microcharts.Maui;

/// <summary>The view that shows a chart; <see cref="Chart"/> is bindable.</summary>
public class ChartView : View
{
    public static readonly BindableProperty ChartProperty = BindableProperty.Create(
        nameof(Chart), typeof(global::Microcharts.Chart), typeof(ChartView));

    public global::Microcharts.Chart Chart
    {
        get => (global::Microcharts.Chart)GetValue(ChartProperty);
        set => SetValue(ChartProperty, value);
    }
}

public static class MicrochartsExtensions
{
    public static MauiAppBuilder UseMicrocharts(this MauiAppBuilder builder) => builder;
}
