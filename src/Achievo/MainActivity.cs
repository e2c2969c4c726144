/*
 * Android launcher activity. On creation it forces light mode, starts the current-activity,
 * fingerprint and dialog plugins, and registers a receiver for SMS Retriever broadcasts. Back
 * presses go to the popup stack before the default handling.
 */
using Android.App;
using Android.Content.PM;
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using ALNERIO.Achievo;
using ALNERIO.Achievo.Platforms.Android.OTP;
using com.alnerio.talsavik;
using CommunityToolkit.Maui.Views;
using Microcharts.Maui;
using Microsoft.Maui.Controls.Hosting;
using Microsoft.Maui.Platform;
using Mopups.Droid.Implementation;
using Mopups.Services;
using OneSignalSDK.DotNet;
using Plugin.CurrentActivity;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Sentry;
using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace ALNERIO.Achievo;

/// <summary>
/// With ConfigurationChanges, the activity handles screen-size and orientation changes itself
/// instead of being recreated; it is also held in portrait.
/// </summary>
[Activity(Theme = "@style/MyTheme.Splash", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Portrait)]
public class MainActivity : MauiAppCompatActivity
{
	/// <summary>
	/// Kept in a field so the same receiver instance is the one registered with the filter.
	/// </summary>
	private SmsReceiver _receiver;

	protected override void OnCreate(Bundle? savedInstanceState)
	{
		// Set before base.OnCreate so the activity is created with light mode already in effect.
		AppCompatDelegate.DefaultNightMode = AppCompatDelegate.ModeNightNo;

		base.OnCreate(savedInstanceState);

		AppHashKeyHelper.GetAppHashKey(this);
		// Must run before any read of CrossCurrentActivity.Current.Activity below.
		CrossCurrentActivity.Current.Init(this, savedInstanceState);

		CrossFingerprint.SetCurrentActivityResolver(() => Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity);

		// Initialize and register BroadcastReceiver
		_receiver = new SmsReceiver();
		// This is the broadcast action that Google Play services sends for the SMS Retriever API.
		var filter = new IntentFilter("com.google.android.gms.auth.api.phone.SMS_RETRIEVED");
		filter.Priority = 1000; // Highest priority for SMS
		// The overload that takes ReceiverFlags exists from API 33. Exported lets broadcasts from
		// another app, such as Play services, reach the receiver.
		if ((int)Build.VERSION.SdkInt >= 33)
		{
			CrossCurrentActivity.Current.Activity.RegisterReceiver(_receiver, filter, Android.Content.ReceiverFlags.Exported);
			RegisterReceiver(_receiver, filter, Android.Content.ReceiverFlags.Exported);
		}
		else
		{
			RegisterReceiver(_receiver, filter);
		}

		// Replaces the resolver set above, so fingerprint prompts use this activity directly.
		CrossFingerprint.SetCurrentActivityResolver(() => this);

		// Set the status bar color to gray
		this.Window.SetStatusBarColor(Android.Graphics.Color.Gray);
		Acr.UserDialogs.UserDialogs.Init(this);
		// Accepts a server certificate only when no SSL policy errors were reported.
		ServicePointManager.ServerCertificateValidationCallback += (o, cert, chain, sslPolicyErrors) => sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
	}

	protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
	{
		base.OnActivityResult(requestCode, resultCode, data);
	}

	public override void OnBackPressed()
	{
		// The callback runs the default back behaviour when the popup stack does not take the
		// press.
		AndroidMopups.SendBackPressed(() => { base.OnBackPressed(); });
	}
}
