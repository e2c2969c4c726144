/*
 * Code-behind for a support page that creates its view model and uses it as the binding context,
 * then reacts to taps. Those taps dial a fixed phone number, start an email to an address held in
 * the tapped image's ClassId, open fixed web addresses with the system launcher, or push a profile
 * menu page onto the main navigation stack.
 */
using System;
using System.Threading.Tasks;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.ViewModels;
using ALNERIO.Achievo.Views;
using Microcharts.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Compatibility;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Graphics.Converters;
using Microsoft.Maui.Platform;
using ReactiveUI.Maui;

namespace ALNERIO.Achievo.Pages;

public partial class TechnicalSupportPage : ReactiveContentPage<TechnicalSupportPageViewModel>
{
    public TechnicalSupportPage()
    {
		InitializeComponent();

		this.ViewModel = new TechnicalSupportPageViewModel();
		// The same instance serves both the ReactiveUI ViewModel property and ordinary XAML
		// bindings, so both see one shared state.
		this.BindingContext = this.ViewModel;



		this.WhenActivated(disposable =>
		{
			
		});
    }



	private async void TapGestureRecognizer_Tapped_3(object sender, EventArgs e)
	{
		// The dialer opens only where the device reports phone support; elsewhere the tap does
		// nothing.
		if (PhoneDialer.Default.IsSupported)
			PhoneDialer.Open("1800 555 0100");
	}
	private async void TapGestureRecognizer_Tapped_4(object sender, EventArgs e)
	{
		// The recipient is read from the tapped image's ClassId, so this one handler serves any
		// image that carries an address there.
		var email = (sender as Image).ClassId;
		await Email.Default.ComposeAsync(new EmailMessage { To = new System.Collections.Generic.List<string> { email } });
	}

	private void Facebook_Tapped(object sender, EventArgs e)
	{
		Uri uri = new Uri("https://www.facebook.com/ExampleCompany/");
		// The launcher hands the address to whatever app the system registers for it.
		Launcher.Default.OpenAsync(uri);
	}

	private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
	{
		Uri uri = new Uri("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID");
		Launcher.Default.OpenAsync(uri);
	}

	private void TapGestureRecognizer_Tapped_2(object sender, EventArgs e)
	{
		Uri uri = new Uri("https://shop.example/");
		Launcher.Default.OpenAsync(uri);
	}

	private void TapGestureRecognizer_Tapped_5(object sender, EventArgs e)
	{
	}

	private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
	{
	}
	private async void TapGestureRecognizer_Tapped_9(object sender, EventArgs e)
	{
	}
	private async void TapGestureRecognizer_Tapped_10(object sender, EventArgs e)
	{
	}

	private async void TapGestureRecognizer_Tapped_11(object sender, EventArgs e)
	{
	}
	private async void TapGestureRecognizer_Tapped_12(object sender, EventArgs e)
	{
	}
	private async void TapGestureRecognizer_Tapped_13(object sender, EventArgs e)
	{
	}

	private async void TapGestureRecognizer_Tapped_14(object sender, EventArgs e)
	{
	}

	private async void BackBtn_Tapped(object sender, EventArgs e)
	{
        try
        {
            await Task.Run(() =>
            {
                // The push is marshalled back to the UI thread, where page navigation has to
                // happen.
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new ProfileMenuPage());
                });
            });
        }
        catch (Exception ex)
        {
            // Failures caught here are written to the console and the user stays on this page.
            Console.WriteLine(ex);
        }
    }
}
