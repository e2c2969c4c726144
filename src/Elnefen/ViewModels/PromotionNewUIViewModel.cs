/*
 * Drives a two-tab promotion screen and the profile image shown on it. Each command moves to the
 * main thread, hides one tab and then shows the other, so the two flags are never both true. The
 * profile image is built once, in the constructor, from the global edit profile.
 */
using ReactiveUI;
using System.Reactive;
using System.Reactive.Linq;

namespace ALNERIO.Achievo.ViewModels;

public class PromotionNewUIViewModel : ReactiveObject
{
	/// <summary>
	/// The scan tab starts visible and the enter-code tab starts hidden.
	/// </summary>
	private bool showScanTab = true;
	private bool showEnterCodeTab;
	private ImageSource profileImage;

	public bool ShowScanTab
	{
		get => showScanTab;
		set => this.RaiseAndSetIfChanged(ref showScanTab, value);
	}

	public bool ShowEnterCodeTab
	{
		get => showEnterCodeTab;
		set => this.RaiseAndSetIfChanged(ref showEnterCodeTab, value);
	}

	public ImageSource ProfileImage
	{
		get => profileImage;
		set => this.RaiseAndSetIfChanged(ref profileImage, value);
	}

	public ReactiveCommand<Unit, Unit> TheScanTabClicked { get; internal set; }
	public ReactiveCommand<Unit, Unit> TheEnterCodeTabClicked { get; internal set; }

	public PromotionNewUIViewModel()
	{
		TheScanTabClicked = ReactiveCommand.Create(() => { ExecuteTheScanTabClickedCommand(); });
		TheEnterCodeTabClicked = ReactiveCommand.Create(() => { ExecuteTheEnterCodeTabClickedCommand(); });
		// If editProfile or its ImageURL is null, the "userx.png" string is converted to an image
		// source. Otherwise ImageURL is treated as a byte array, and each call to the stream
		// factory wraps it in a new MemoryStream.
		ProfileImage = Models.Global.editProfile?.ImageURL != null ? ImageSource.FromStream(() => new MemoryStream(Models.Global.editProfile?.ImageURL)) : "userx.png";
    }

    private IObservable<Unit> ExecuteTheEnterCodeTabClickedCommand()
    {
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            // The current tab is hidden before the other is shown, so both flags are briefly false
            // rather than briefly true.
            ShowScanTab = false;
            ShowEnterCodeTab = true;
        });

        return Observable.Return(Unit.Default);
    }

    private IObservable<Unit> ExecuteTheScanTabClickedCommand()
    {
        MainThread.BeginInvokeOnMainThread(async () =>
        {           
			ShowEnterCodeTab = false;
			ShowScanTab = true;
        });

        return Observable.Return(Unit.Default);
    }
}
