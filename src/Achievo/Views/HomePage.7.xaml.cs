namespace ALNERIO.Achievo.Views;

using System.Globalization;
using System.Reactive.Linq;
using ALNERIO.Achievo.ViewModels;
using CommunityToolkit.Maui.Views;
using Microcharts;
using Mopups.Services;
using ReactiveUI;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class HomePage : ReactiveUI.Maui.ReactiveContentPage<HomeViewModel>
{
	public HomePage(HomeViewModel viewModel)
	{
		this.InitializeComponent();
		this.ViewModel = viewModel;
        NavigationPage.SetHasNavigationBar(this, false);
        Shell.SetTitleView(this, new Label()
        {
			Style = this.Resources["TitleLabelStyle"] as Style,
		});

		this.ActivitySummary.PointerPressed += this.HandleExpandSummary;
		this.ProcessSummary.PointerPressed += this.HandleExpandSummary;
        this.TopSummaryGrid.PointerPressed += this.HandleMiniSummaryClicked;

        this.TopSummaryExpander.BindCommand(nameof(ExpanderView.ClickCommand), static (HomePage x) => x.ViewModel!.ToggleActivityStatisticViewCommand);

        this.OneWayBind(ViewModel, x => x.RefreshedTime, x => x.ActivityRefreshedTime.Text, x => x.HasValue ? "From: " + x.Value.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern): "no data");

        this.WhenActivated(d =>
        {
            d(this.AsyncCommand(async _ => await this.StartBarCodeReader().ConfigureAwait(false), x => x.ViewModel!.ScannerCommand, this.MainThreadScheduler));            
            d(this.OneWayBind(
                this.ViewModel,
                vm => vm.ActiveAchievements,
                x => x.MyChartView.Chart,
                x => new BarChart { Entries = x?.Select(x => new ChartEntry(x.Amount) { Label = x.Context.LabelReference, ValueLabel = x.DisplayValue, Color = SkiaSharp.SKColor.Parse(x.Color) }) ?? [] }));
            d(this.Bind(this.ViewModel, x => x.ScanFeedback, x => x.MyScanFeedbackLabel.Text));
            d(this.OneWayBind(this.ViewModel, x => x.ScanFeedbackColor, x => x.MyScanFeedbackLabel.TextColor, x => x is null ? Colors.Transparent : x));
            d(this.Bind(this.ViewModel, x => x.ShowFeedbackBox, x => x.MyScanFeedbackStackLayout.IsVisible));
            d(this.Bind(this.ViewModel, x => x.ShowActivityStatisticView, x => x.efficiencyGrid.IsVisible));
            d(this.Bind(this.ViewModel, x => x.ShowActivityStatisticView, nameof(this.TopSummaryExpander), static x => x.IsSelected));
            d(this.Bind(this.ViewModel, x => x.HasMoreInfo, x => x.MoreInfoButton.IsVisible));
            d(this.Bind(this.ViewModel, x => x.PackagingCost, x => x.PakingCostLabel.Text));
            d(this.Bind(this.ViewModel, x => x.NotPackagingCost, x => x.NoPackagingCostLabel.Text));
            d(this.Bind(this.ViewModel, x => x.DirectCost, x => x.DirectCostLabel.Text));
            d(this.Bind(this.ViewModel, x => x.TotalCost, x => x.TotalCostLabel.Text));
            d(this.SetupActivityView());
            d(this.SetupCompanyLogo());            
        });
        
		this.HandleExpandSummary(this.ProcessSummary, null!);

        ((ValidatableViewModelBase)viewModel!).IsActive = true;
	}

    private void HandleMiniSummaryClicked(object? sender, PointerEventArgs e)
	{
        this.ViewModel?.ClickTopCardCommand.Execute().Subscribe();
		this.TopSummaryGrid.IsVisible = false;
		this.mainContentGrid.IsVisible = true;
    }
    private void QrCodeScanned(object? sender, BarcodeEventArgs args)
    {
        this.ViewModel?.ProcessBarCode.Execute(args.Result[0].Value).Subscribe();
    }

    private async Task StartBarCodeReader()
    {
        this.ViewModel!.IsBusy = true;

#if !DEBUG
        if (!DeviceInfo.Current.Platform.Equals(DevicePlatform.WinUI))
        {
            var status = await Permissions.RequestAsync<Permissions.Camera>().ConfigureAwait(false);

            if (!status.Equals(PermissionStatus.Granted))
            {
                this.ViewModel!.IsBusy = false;
                return;
            }

            await OnWithUIThread(MainThread.InvokeOnMainThreadAsync(async () =>
            {
                var popup = new CameraPopup { CloseWhenBackgroundIsClicked = false, OnBarCodeDetected = QrCodeScanned };
                await MopupService.Instance.PushAsync(popup);

                while (MopupService.Instance.PopupStack.Contains(popup))
                {
                    await Task.Delay(TimeSpan.FromSeconds(0.3));
                }
            })).ConfigureAwait(false);

            await Task.Delay(TimeSpan.FromSeconds(0.3));
            this.ViewModel!.IsBusy = false;
            return;
        }
#endif
        using (CancellationTokenSource source = new())
        {
            do
            {
                await Task.Delay(TimeSpan.FromMilliseconds(100)).ConfigureAwait(false);

                string data =
#if !DEBUG
                    await this.BarCodeResource.Task.ConfigureAwait(false);
#else
                    "MMS|00211111|2024-01-01|10|1|LIQUIDO|1111|20241231"; // valid mat.
#endif

                if (string.IsNullOrWhiteSpace(data))
                {
                    continue;
                }

                await this.ViewModel!.ProcessBarCode.Execute(data);

                if (!string.IsNullOrWhiteSpace(this.ViewModel!.BarcodeReferenceNumber))
                {
                    break;
                }

                await Task.Delay(TimeSpan.FromSeconds(1.5));

            } while (!StationState.ShutdownRequested && this.NavigationPage.CurrentPage is not StationInitializationPage);
        }

        this.ViewModel!.IsBusy = false;
        return;

        static Task OnWithUIThread(Task task)
        {
            if (MainThread.IsMainThread)
            {
                return task;
            }

            return Task.Factory.StartNew(
                _ => MainThread.InvokeOnMainThreadAsync(async () => await task),
                CancellationToken.None,
                TaskCreationOptions.DenyChildAttach,
                TaskScheduler.Default
                ).Unwrap();
        }
    }

    private void HandleExpandSummary(object? sender, PointerEventArgs args)
    {
        if (sender is not Grid grid)
        {
            return;
        }

        this.ActivitySummary.BackgroundColor = this.ActivitySummary.BackgroundColor.AddLuminosity(0.25f);
        this.ProcessSummary.BackgroundColor = this.ProcessSummary.BackgroundColor.AddLuminosity(0.25f);

        if (grid.Resources[nameof(StateLabelStyle.MouseDown)] is Style style && style.Setters[0].Value is Color color && this.Resources["ALNERIODarkGreen"] is Color color1 && color == color1)
        {
            return;
        }
        else
        {
            grid.BackgroundColor = grid.BackgroundColor?.AddLuminosity(-0.25f) ?? Colors.Transparent;
        }
        this.mainContentGrid.IsVisible = false;
        this.TopSummaryGrid.IsVisible = true;
    }
}
