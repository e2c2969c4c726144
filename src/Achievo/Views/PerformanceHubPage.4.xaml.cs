/*
 * Creates a page whose controls are declared in XAML, compiled at build time, and built in the
 * constructor.
 */
using AndroidX.Lifecycle;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.ViewModels;
using Microsoft.Maui.Platform;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.AndroidSpecific;
using Microsoft.Maui.Controls.Xaml;
using Android.Graphics.Drawables;

namespace ALNERIO.Achievo.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PerformanceHubPage : ReactiveContentPage<PerformanceHubPageViewModel>
{
	public PerformanceHubPage()
	{
		// Creates the XAML-declared controls, so any code that touches named elements must come
		// after this call.
		InitializeComponent();

	}
}
