/*
 * Handles the home page's user events. A bottom drawer (BottomToolbar over a Backdrop) is opened
 * and closed by animation, by taps and by a drag gesture. Other tap handlers pass the tapped
 * element's ClassId to view-model commands. OpenDrawer, CloseDrawer and the pan handler share
 * duration, openY, lastPanY and isBackdropTapEnabled. On appearing, the page loads a global menu
 * to decide whether the redeem buttons show, and a back press offers to log out.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using ALNERIO.Achievo.ViewModels;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using UraniumUI.Material.Controls;
using Mopups.Services;
using ReactiveUI.Maui;
using static Microsoft.Maui.ApplicationModel.Permissions;
using System.Resources;
using ALNERIO.Achievo.Constants;
using Microsoft.Maui.Platform;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Graphics.Platform;
using Microsoft.Maui.Storage;
using Plugin.Multilingual;
using System.Runtime;
using Newtonsoft.Json;
using System.Reflection.Emit;
using ZXing.PDF417.Internal;
using ALNERIO.Achievo.Models;
using MvvmHelpers;
using OneSignalSDK.DotNet;
using OneSignalSDK.DotNet.Core.Debug;
using SkiaSharp;
using Android.Content;

namespace ALNERIO.Achievo.Views;
public partial class HomePage : ReactiveContentPage<HomeViewModel>
{
    /// <summary>
    /// Fades the backdrop in and slides the toolbar up to openY in parallel, then waits for both.
    /// Only then does the backdrop start taking input, so taps during the animation pass through to
    /// the content beneath.
    /// </summary>
    async Task OpenDrawer()
	{
		await Task.WhenAll(
			Backdrop.FadeTo(1, duration),
			BottomToolbar.TranslateTo(0, openY, duration, Easing.SinIn)
		);
		Backdrop.InputTransparent = false;
	}

	/// <summary>
	/// Hides popupView first, then fades the backdrop out and slides the toolbar down to Y 560 in
	/// parallel. At the end the backdrop becomes input-transparent again, so content beneath
	/// receives taps.
	/// </summary>
	async Task CloseDrawer()
	{
        popupView.IsVisible = false;
        await Task.WhenAll(
			Backdrop.FadeTo(0, duration),
			BottomToolbar.TranslateTo(0, 560, duration, Easing.SinIn)
		);
		Backdrop.InputTransparent = true;
	}
    async void PointSummaryInfoTapped(System.Object sender, System.EventArgs e)
    {
        // Shows the profile summary as a Mopups popup built from the points data URL.
        await MopupService.Instance.PushAsync(new ProfileSummaryPopupPage(AppConstants.ApiUrl.pointsData));
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // Any failure of the request or of deserialization is swallowed, so the redeem buttons
        // keep their current visibility and the bar colour step below still runs.
        try
        {
            var response = await App.redemptionService.GetGlobalMenu();
            if (response.StatusCode.Equals(HttpStatusCode.OK))
            {
                var result = JsonConvert.DeserializeObject<GlobalMenu>(response.Content);
                // The buttons are hidden only when both flags are false. A non-OK status leaves
                // them unchanged.
                if (result.experience == false && result.merchandise == false)
                {
                    RedeemBtns.IsVisible = false;
                }
            }
        }
        catch (Exception e)
        {
        }
        // Both branches set a white bar. The cast requires MainPage to be a NavigationPage.
        if (Application.Current.PlatformAppTheme == AppTheme.Dark)
        {
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = Colors.White;
        }
        else
        {
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = Colors.White;
        }
    }
    protected override bool OnBackButtonPressed()
    {
        // The alert runs later on the main thread, while the true returned below consumes the back
        // press at once. On Yes, secure storage is cleared, the login flag is stored as the string
        // "false", and the root is replaced with a new login page.
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            var result = await DisplayAlert("Logout", "Are you sure you want to Logout?", "Yes", "Cancel");

            if (result)
            {
                SecureStorage.RemoveAll();
                Preferences.Set(AppStrings.IsLoggedIn, "false");
                App.Current.MainPage = new NavigationPage(new LoginPage(false));
            }

        });
        return true;
    }
    async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
	{
        // isBackdropTapEnabled is cleared while a pan is running, so backdrop taps are ignored
        // until the pan completes.
        if (isBackdropTapEnabled)
        {
            await CloseDrawer();
        }
    }

    async void PanGestureRecognizer_PanUpdated(object sender, PanUpdatedEventArgs e)
	{
		if (e.StatusType == GestureStatus.Running)
		{
            isBackdropTapEnabled = false;
            // lastPanY keeps the latest total offset, with positive meaning downward. Only
            // downward drags move the toolbar relative to openY: for example, TotalY 40 places it
            // at openY + 40.
            lastPanY = e.TotalY;
            if (e.TotalY > 0)
            {
                BottomToolbar.TranslationY = openY + e.TotalY;
            }
        }
		else if (e.StatusType == GestureStatus.Completed)
		{
            // On release, a last offset under 110 snaps the drawer back open, and 110 or more
            // closes it. For example, 80 reopens and 150 closes. Upward drags are negative, so
            // they reopen.
            if (lastPanY < 110)
            {
                await OpenDrawer();
            }
            else
            {
                await CloseDrawer();
            }
            // Backdrop taps are re-enabled only after the snap animation has finished.
            isBackdropTapEnabled = true;
        }
	}
	private async void add_tapped(object sender, EventArgs e)
	{
        await OpenDrawer();
        var isPageLoaded = ViewModel.IsPageLoaded;
    }

    private async void viewInvoices_Tapped(object sender, EventArgs e)
	{
		try
		{
			// If the sender is not a StackLayout, menuName is null. The drawer still closes, and
			// the resulting exception is caught and logged.
			var menuName = sender as StackLayout;
            await CloseDrawer();
            ViewModel.ExecuteMenuGroupClickCommand(menuName.ClassId);
		}
        catch (Exception ex)
		{
            Console.WriteLine(ex);
		}
	}
    private async void selectExistingFile_Tapped(object sender, EventArgs e)
    {
        try
        {
            var menuName = sender as StackLayout;
            // The drawer is closed before the command runs, so the menu action starts with the
            // drawer hidden.
            await CloseDrawer();
            ViewModel.ExecuteMenuGroupClickCommand(menuName.ClassId);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    async void close_Clicked(object sender, EventArgs e)
	{
		await CloseDrawer();
	}

    private async void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
    {
        await DisplayAlert("Alert", "Collection element clicked", "Ok");
    }

    private async void TapGestureRecognizer_Tapped_2(object sender, EventArgs e)
    {
        // The ClassId set on the tapped element identifies the hub item. The hard cast requires
        // the sender to be a StackLayout.
        StackLayout menuItemClassId = (StackLayout)sender;
        ViewModel.HubItemTappedCommand(menuItemClassId.ClassId);
    }

    private async void TapGestureRecognizer_Tapped_3(object sender, EventArgs e)
    {
        StackLayout articleItemClassId = (StackLayout)sender;
        ViewModel.ArticleItemTappedCommand(articleItemClassId.ClassId);
    }

    private async void TapGestureRecognizer_Tapped_4(object sender, EventArgs e)
    {
        StackLayout menuItemClassId = (StackLayout)sender;
        ViewModel.HubItemTappedCommand(menuItemClassId.ClassId);
    }

    private async void ActivationWeb_Navigated(object sender, WebNavigatedEventArgs e)
    {
    }

    private async void TapGestureRecognizer_Tapped_Menu(object sender, EventArgs e)
    {
        try
        {
            var menuName = sender as StackLayout;
            await CloseDrawer();
            ViewModel.ExecuteMenuGroupClickCommand(menuName.ClassId);
            var isPageLoaded = ViewModel.IsPageLoaded;
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    private void TapGestureRecognizer_Tapped_5(object sender, TappedEventArgs e)
    {
        // Frame and Grid variants of the same hub and article dispatch. Each casts to the element
        // type it is attached to.
        Frame menuItemClassId = (Frame)sender;
        ViewModel.HubItemTappedCommand(menuItemClassId.ClassId);
    }

    private void TapGestureRecognizer_Tapped_6(object sender, TappedEventArgs e)
    {
        Grid menuItemClassId = (Grid)sender;
        ViewModel.HubItemTappedCommand(menuItemClassId.ClassId);
    }

    private void TapGestureRecognizer_Tapped_7(object sender, TappedEventArgs e)
    {
        Frame articleItemClassId = (Frame)sender;
        ViewModel.ArticleItemTappedCommand(articleItemClassId.ClassId);
    }

    private void TapGestureRecognizer_Tapped_8(object sender, TappedEventArgs e)
    {
        Grid articleItemClassId = (Grid)sender;
        ViewModel.ArticleItemTappedCommand(articleItemClassId.ClassId);
    }

    private void TapGestureRecognizer_Tapped_9(object sender, TappedEventArgs e)
    {
        Frame menuItemClassId = (Frame)sender;
        ViewModel.HubItemTappedCommand(menuItemClassId.ClassId);
    }

    private void TapGestureRecognizer_Tapped_10(object sender, TappedEventArgs e)
    {
        Grid menuItemClassId = (Grid)sender;
        ViewModel.HubItemTappedCommand(menuItemClassId.ClassId);
    }

    private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            var comboValue = sender as Microsoft.Maui.Controls.Picker;
            // Passes the picker's selected item text to the language command. A null selection
            // throws and is only logged.
            ViewModel.SelectedLanguageCommand(comboValue.SelectedItem.ToString());
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }
}
