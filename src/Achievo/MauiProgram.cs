namespace ALNERIO.Achievo;

using BarcodeScanner.Mobile;
using ALNERIO.Achievo.DependencyServices;
using ALNERIO.Achievo.Platforms.Android.DependencyServices;
using ALNERIO.Achievo.Renderer;
using CommunityToolkit.Maui;
using Java.Lang;
using global::Microcharts.Maui;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Controls.Compatibility.Hosting;
using Microsoft.Maui.Controls.Hosting;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.LifecycleEvents;
using Mopups.Hosting;
using Mopups.Pages;
using MvvmHelpers;
using Plugin.CurrentActivity;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Sentry.Maui;
using SkiaSharp.Views.Maui.Controls.Hosting;
using UraniumUI;

using ZXing.Net.Maui.Controls;

public static class MauiProgram
{
	public static MauiApp CreateMauiApp()
	{
		var builder = MauiApp.CreateBuilder();
		builder
			.UseMauiApp<App>()
			.UseMauiCommunityToolkit()
			.UseMauiCompatibility()
			.UseSkiaSharp()
			.UseMauiCompatibility()
			.ConfigureMopups()
			.UseUraniumUI()
			.UseUraniumUIMaterial()
			.UseBarcodeReader()
			.UseMicrocharts()
			.UseBarcodeReader()
			.UseSentry(options =>
			{
				// The DSN is the only required setting.
				options.Dsn = "<SENTRY_DSN>";

				// Enable trace capturing:
				options.TracesSampleRate = 1.0;
				options.AutoSessionTracking = true;
				options.AutoSessionTrackingInterval = new System.TimeSpan(1000);
			})
          .ConfigureMauiHandlers(handlers =>
		  {
			  handlers.AddBarcodeScannerHandler();
		  })
            .ConfigureEssentials(essentials =>
			{
				essentials.UseVersionTracking();
			})
			.ConfigureFonts(fonts =>
			{
				fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
				fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");

				fonts.AddFont("Gilroy-Black.ttf", "Gilroy-Black");
				fonts.AddFont("Gilroy-Bold.ttf", "Gilroy-Bold");
				fonts.AddFont("Gilroy-ExtraBold.ttf", "Gilroy-ExtraBold");
				fonts.AddFont("Gilroy-Heavy.ttf", "Gilroy-Heavy");
				fonts.AddFont("Gilroy-Light.ttf", "Gilroy-Light");
				fonts.AddFont("Gilroy-Medium.ttf", "Gilroy-Medium");
				fonts.AddFont("Gilroy-Regular.ttf", "Gilroy-Regular");
				fonts.AddFont("Gilroy-SemiBold.ttf", "Gilroy-SemiBold");
				fonts.AddFont("Gilroy-Thin.ttf", "Gilroy-Thin");
				fonts.AddFont("Gilroy-UltraLight.ttf", "Gilroy-UltraLight");

				fonts.AddFont("Metropolis-Bold.ttf", "Metropolis-Bold");
				fonts.AddFont("Metropolis-ExtraLight.ttf", "Metropolis-ExtraLight");
				fonts.AddFont("Metropolis-Light.ttf", "Metropolis-Light");
				fonts.AddFont("Metropolis-Medium.ttf", "Metropolis-Medium");
				fonts.AddFont("Metropolis-Regular.ttf", "Metropolis-Regular");
				fonts.AddFont("Metropolis-RegularItalic.ttf", "Metropolis-RegularItalic");
				fonts.AddFont("Metropolis-SemiBold.ttf", "Metropolis-SemiBold");
				fonts.AddFont("Metropolis-Thin.ttf", "Metropolis-Thin");
			});

		builder.Services.AddSingleton<MainPage>();
		builder.Services.AddSingleton(typeof(IFingerprint), CrossFingerprint.Current);

		builder.ConfigureLifecycleEvents(events =>
		{
#if ANDROID
			events.AddAndroid(android => android.OnCreate((activity, bundle) =>
			{
			}));
#endif
		});
		return builder.Build();
	}
}
