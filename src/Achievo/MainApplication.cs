namespace ALNERIO.Achievo;

using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;
using BarcodeScanner.Mobile;
using ALNERIO.Achievo.DependencyServices;
using ALNERIO.Achievo.Platforms.Android.DependencyServices;
using ALNERIO.Achievo.Platforms.Android.OTP;
using ALNERIO.Achievo.Renderer;
using Java.Lang;
using Mopups.Hosting;
using Plugin.CurrentActivity;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using ZXing.Net.Maui.Controls;

/// <summary>
/// Android application entry point that hands startup to MauiProgram.
/// </summary>
[Android.App.Application]
public class MainApplication : MauiApplication
{
	public MainApplication(IntPtr handle, Android.Runtime.JniHandleOwnership ownership)
		: base(handle, ownership)
	{
		// Registered in the constructor so DependencyService lookups resolve before any page is
		// built.
		DependencyService.Register<IToast, DisplayToast>();
		DependencyService.Register<ISave, SaveFile>();

		SetupHandlers();
	}

	protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();

	public void SetupHandlers()
	{
		// This runs for every Picker, and the type check limits the changes to BorderlessPicker.
		Microsoft.Maui.Handlers.PickerHandler.Mapper.AppendToMapping("Borderless", (handler, view) =>
		{
			if (view is BorderlessPicker)
			{
#if ANDROID
				// Clears the native background and makes the colour and tint transparent, so no
				// underline or box is drawn.
				handler.PlatformView.Background = null;
				handler.PlatformView.SetBackgroundColor(Android.Graphics.Color.Transparent);
				handler.PlatformView.SetTextColor(Android.Graphics.Color.Black);
				handler.PlatformView.SetHintTextColor(Android.Graphics.Color.Gray);
				handler.PlatformView.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Microsoft.Maui.Graphics.Colors.Transparent.ToAndroid());
#endif
			}
		});
	}
}
