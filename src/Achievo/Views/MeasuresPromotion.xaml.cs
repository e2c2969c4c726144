/*
 * Code-behind for a ReactiveUI page bound to MeasuresPromotionViewModel: it pops back or pushes a
 * new MileStoneContent page through the application's main page navigation stack, and logs any
 * failure to the console.
 */
using ALNERIO.Achievo.ViewModels;
using Microcharts;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using ReactiveUI.Maui;
using System;
using Microcharts.Maui;

namespace ALNERIO.Achievo.Views;


[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MeasuresPromotion : ReactiveContentPage<MeasuresPromotionViewModel>
{
	public MeasuresPromotion()
	{
		InitializeComponent();

    }

    /// <summary>
    /// Being async void, the handler catches every exception itself so a navigation failure is only
    /// logged.
    /// </summary>
    private async void backBtn_Clicked(object sender, EventArgs e)
    {
        try
        {
            await Application.Current.MainPage.Navigation.PopAsync();
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    private async void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        try
        {
            // Only a ListView sender has its selection cleared; any other sender goes straight to
            // navigation.
            if (sender is ListView listView)
                listView.SelectedItem = null;
            await Application.Current.MainPage.Navigation.PushAsync(new MileStoneContent());
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }
}
