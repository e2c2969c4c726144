/*
 * Builds a promotion page with a donut chart, a two-tab header driven by the view model, and two
 * lists filled with eight generated rows. The constructor creates the view model, builds the
 * chart, registers bindings that run only while the page is active, then builds the rows and gives
 * them to both lists. Tap and click handlers push or pop pages on the main navigation stack and
 * write any exception to the console.
 */
using Microcharts;
using Microcharts.Maui;
using SkiaSharp;
using MvvmHelpers;
using ReactiveUI;
using ReactiveUI.Maui;
using System;
using Acr.UserDialogs;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using ALNERIO.Achievo.ViewModels;
using Newtonsoft.Json;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;


namespace ALNERIO.Achievo.Views;

public partial class PromotionNewUI : ReactiveContentPage<PromotionNewUIViewModel>
{
    public PromotionNewUI()
    {
        InitializeComponent();
        // The view model is set before WhenActivated so the bindings below have a source when the
        // page activates.
        ViewModel = new PromotionNewUIViewModel();

        // A single slice of 70 on the 0–100 scale set below draws the ring 70% filled.
        List<ChartEntry> entries = new List<ChartEntry> { new ChartEntry(70) { Color = SKColor.Parse("#d53a37") } };

        DonutChart chart = new DonutChart
        {
            Entries = entries,
            MaxValue = 100f,
            MinValue = 0f,
            HoleRadius = 0.8f,
            BackgroundColor = SKColors.Transparent,
            IsAnimated = true,
        };

        // One chart instance is shown in both views and is later attached to every row as well.
        ChartView.Chart = chart;
        charts.Chart = chart;

        // DisposeWith ties each binding to activation, so the bindings are removed when the page
        // deactivates.
        this.WhenActivated(d =>
        {
            // Each tab command goes to both its active and inactive button, so either look of a
            // tab runs the same command.
            this.OneWayBind(ViewModel, x => x.TheScanTabClicked, v => v.ScanTabClickedActive.Command).DisposeWith(d);
            this.OneWayBind(ViewModel, x => x.TheScanTabClicked, v => v.ScanTabClicked.Command).DisposeWith(d);
            this.OneWayBind(ViewModel, x => x.TheEnterCodeTabClicked, v => v.EnterCodeTabClickedActive.Command).DisposeWith(d);
            this.OneWayBind(ViewModel, x => x.TheEnterCodeTabClicked, v => v.EnterCodeTabClicked.Command).DisposeWith(d);

            // ShowScanTab and ShowEnterCodeTab each drive their own set of elements, so which tab
            // looks selected depends on how the view model sets the two flags.
            this.OneWayBind(ViewModel, x => x.ShowScanTab, v => v.ScanTitle.IsVisible).DisposeWith(d);
            this.OneWayBind(ViewModel, x => x.ShowEnterCodeTab, v => v.EnterCodeTitle.IsVisible).DisposeWith(d);

            this.OneWayBind(ViewModel, x => x.ShowEnterCodeTab, v => v.EnterCodeTabBoxView.IsVisible).DisposeWith(d);
            this.OneWayBind(ViewModel, x => x.ShowScanTab, v => v.ScanTabBoxView.IsVisible).DisposeWith(d);

            this.OneWayBind(ViewModel, x => x.ShowScanTab, v => v.ScanTabTextActive.IsVisible).DisposeWith(d);
            this.OneWayBind(ViewModel, x => x.ShowEnterCodeTab, v => v.ScanTabInactive.IsVisible).DisposeWith(d);

            this.OneWayBind(ViewModel, x => x.ShowEnterCodeTab, v => v.EnterCodeTabTextActive.IsVisible).DisposeWith(d);
            this.OneWayBind(ViewModel, x => x.ShowScanTab, v => v.EnterCodeTabTextInactive.IsVisible).DisposeWith(d);
            this.OneWayBind(ViewModel, x => x.ProfileImage, v => v.ProfileImage.Source).DisposeWith(d);
        });




        List<DataItem> dataList = new List<DataItem>();
        for (int i = 0; i < 8; i++)
        {
            var randomInt = new Random().Next(300);
            // This reduces to randomInt / 300, which is between 0 and about 0.997. For example,
            // 240 gives 0.8, which rounds to 1. Math.Round rounds halves to even, so 0 to 150 give
            // 0 and 151 to 299 give 1.
            var num = ((randomInt / 300.0) * 100) / 100;
            double percentageround = Math.Round(num);
            DataItem dataItem = new DataItem()
            {
                Name = $"Person {i + 1}",
                City = $"City {i + 1}",
                chartEntries = chart,
                Rank = i + 1,
                Achieved = randomInt,
                Percentage = percentageround,
                ProgressColor = GetProgressColor(percentageround),
            };
            dataList.Add(dataItem);
        }
        Console.WriteLine(JsonConvert.SerializeObject(dataList, Formatting.Indented));
        // Both lists get the same list object, so they show the same eight rows.
        leaderboardLst.ItemsSource = dataList;
        promotionListOfMeasures.ItemsSource = dataList;
    }

    /// <summary>
    /// A value of 0 or above 20 and below 30 gives white. Values above 0 up to 20, and 30 or more,
    /// give the light tint. For example, 1 gives the tint and 25 gives white.
    /// </summary>
    private static Color GetProgressColor(double percentageAchieved)
    {
        if (percentageAchieved == 0)
        {
            return Color.FromArgb("#ffffff");
        }
        else if (percentageAchieved <= 20)
        {
            return Color.FromArgb("#fef4e9");
        }
        else if (percentageAchieved >= 30)
        {
            return Color.FromArgb("#fef4e9");
        }
        else
        {
            return Color.FromArgb("#ffffff");
        }
    }

    /// <summary>
    /// The exception is caught here because this is an async void handler, so nothing else would
    /// await the navigation call.
    /// </summary>
    private async void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        try
        {
            await Application.Current.MainPage.Navigation.PushAsync(new MileStoneContent());
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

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

    private async void promotionListOfMeasures_ItemTapped(object sender, ItemTappedEventArgs e)
    {
        try
        {
            ((ListView)sender).SelectedItem = null;
            await Application.Current.MainPage.Navigation.PushAsync(new MeasuresPromotion());
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }
}
