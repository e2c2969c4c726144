/*
 * Collects an eight-character activation code typed one character per entry field, step1 through
 * step8, each two-way bound to the matching Step property on ActivationCodePageViewModel. Each
 * field's TextChanged handler moves focus forward once the field holds exactly one character, and
 * back to the previous field otherwise, so typing and deleting walk along the row. While the page
 * is active it also listens for "ACTIVATION" messages carrying a code. It spreads a valid
 * eight-character code across the fields on the main thread and shows a toast either way. Loader
 * and content visibility and the validate button's command come from the view model through
 * bindings that are disposed on deactivation.
 */
using ALNERIO.Achievo.DependencyServices;
using ALNERIO.Achievo.Platforms.Android.OTP;
using ALNERIO.Achievo.ViewModels;
using ReactiveUI;
using ReactiveUI.Maui;
using System.Reactive.Disposables;


namespace ALNERIO.Achievo.Views;
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ActivationCodePage : ReactiveContentPage<ActivationCodePageViewModel>
{
    public ActivationCodePage()
	{
		InitializeComponent();
        // Each page instance builds its own view model, and it must exist before the WhenActivated
        // bindings below read it.
        ViewModel=new ActivationCodePageViewModel();
        // These handlers are attached once in the constructor, outside WhenActivated, so they stay
        // attached across deactivations. Text set from code, by autofill or a binding, fires them
        // as well and moves focus.
        step1.TextChanged += Step1_TextChanged;
        step2.TextChanged += Step2_TextChanged;
        step3.TextChanged += Step3_TextChanged;
        step4.TextChanged += Step4_TextChanged;
        step5.TextChanged += Step5_TextChanged;
        step6.TextChanged += Step6_TextChanged;
        step7.TextChanged += Step7_TextChanged;
        step8.TextChanged += Step8_TextChanged;
        this.WhenActivated(disposable =>
        {
            // Two-way bindings keep each field's text and its Step property in sync, so a value
            // set on either side appears on the other.
            this.Bind(ViewModel, x => x.Step1, x => x.step1.Text).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.Step2, x => x.step2.Text).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.Step3, x => x.step3.Text).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.Step4, x => x.step4.Text).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.Step5, x => x.step5.Text).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.Step6, x => x.step6.Text).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.Step7, x => x.step7.Text).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.Step8, x => x.step8.Text).DisposeWith(disposable);
            this.OneWayBind(ViewModel, x => x.Step1, x => x.step1.Text).DisposeWith(disposable);
            this.OneWayBind(ViewModel, x => x.Step2, x => x.step2.Text).DisposeWith(disposable);
            this.OneWayBind(ViewModel, x => x.Step3, x => x.step3.Text).DisposeWith(disposable);
            this.OneWayBind(ViewModel, x => x.Step4, x => x.step4.Text).DisposeWith(disposable);
            this.OneWayBind(ViewModel, x => x.Step5, x => x.step5.Text).DisposeWith(disposable);
            this.OneWayBind(ViewModel, x => x.Step6, x => x.step6.Text).DisposeWith(disposable);
            this.OneWayBind(ViewModel, x => x.Step7, x => x.step7.Text).DisposeWith(disposable);
            this.OneWayBind(ViewModel, x => x.Step8, x => x.step8.Text).DisposeWith(disposable);
            // One receiver is created per activation and captured by the message handler below.
            var _receiver = new ListenToSms();
            // Runs on every activation and is unsubscribed on deactivation below, so this page
            // holds at most one "ACTIVATION" handler.
            MessagingCenter.Subscribe<object, string>(this, "ACTIVATION", (sender, otppassword) =>
            {
                // The message can arrive off the UI thread, so the entry fields and toasts are
                // only touched inside this main-thread callback.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Only a non-null code of exactly eight characters fills the fields. For
                    // example, "AB12CD34" puts 'A' in step1 through '4' in step8. A null, seven-
                    // or nine-character payload shows "Invalid OTP" and leaves the fields
                    // unchanged.
                    if (otppassword != null && otppassword.Length == 8)
                    {
                        // Each assignment fires that field's TextChanged, so focus hops forward
                        // one field at a time and settles on step8, whose handler keeps focus on
                        // itself when it holds one character.
                        step1.Text = otppassword[0].ToString();
                        step2.Text = otppassword[1].ToString();
                        step3.Text = otppassword[2].ToString();
                        step4.Text = otppassword[3].ToString();
                        step5.Text = otppassword[4].ToString();
                        step6.Text = otppassword[5].ToString();
                        step7.Text = otppassword[6].ToString();
                        step8.Text = otppassword[7].ToString();
                        DependencyService.Get<IToast>().ShowToastMsg("Auto Filled OTP Succeeded");
                        // Called only after a successful fill, on the receiver made during this
                        // activation.
                        _receiver.ListenToSmsRetriever();
                    }
                    else
                    {
                        DependencyService.Get<IToast>().ShowToastMsg("Invalid OTP");
                    }
                });
            });
            Disposable.Create(() => MessagingCenter.Unsubscribe<object, string>(this, "ACTIVATION")).DisposeWith(disposable);
            // Loader and content visibility are two-way bound, so the view model decides which
            // block is shown.
            this.Bind(ViewModel, vm => vm.IsLoaderVisible, v => v.loaderView.IsVisible).DisposeWith(disposable);
            this.Bind(ViewModel, vm => vm.IsContentVisible, v => v.ContentBlk.IsVisible).DisposeWith(disposable);
            // The button only takes its command from the view model; nothing flows back.
            this.OneWayBind(ViewModel, vm => vm.TheSubmitCommand, v => v.BtnValidate.Command).DisposeWith(disposable);
        });
    }
    /// <summary>
    /// As the last field, step8 keeps focus when it holds one character, and when it is cleared or
    /// holds more, focus returns to step7.
    /// </summary>
    private void Step8_TextChanged(object sender, TextChangedEventArgs e)
    {
        // A failure from Focus is written to the console and swallowed, so it does not escape the
        // text-changed event.
        try
        {
            if (!string.IsNullOrEmpty(step8.Text) && step8.Text.Length == 1)
            {
                step8.Focus();
            }
            else
            {
                step7.Focus();
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    private void Step7_TextChanged(object sender, TextChangedEventArgs e)
    {
        try
        {
            // Example: typing "5" into an empty step7 gives length 1 and moves focus to step8.
            // Deleting it gives an empty string and focus goes back to step6. Pasting "56" gives
            // length 2 and also moves focus back.
            if (!string.IsNullOrEmpty(step7.Text) && step7.Text.Length == 1)
            {
                step8.Focus();
            }
            else
            {
                step6.Focus();
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    private void Step6_TextChanged(object sender, TextChangedEventArgs e)
    {
        try
        {
            if (!string.IsNullOrEmpty(step6.Text) && step6.Text.Length == 1)
            {
                step7.Focus();
            }
            else
            {
                step5.Focus();
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    private void Step5_TextChanged(object sender, TextChangedEventArgs e)
    {
        try
        {
            if (!string.IsNullOrEmpty(step5.Text) && step5.Text.Length == 1)
            {
                step6.Focus();
            }
            else
            {
                step4.Focus();
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    private void Step4_TextChanged(object sender, TextChangedEventArgs e)
    {
        try
        {
            if (!string.IsNullOrEmpty(step4.Text) && step4.Text.Length == 1)
            {
                step5.Focus();
            }
            else
            {
                step3.Focus();
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    private void Step3_TextChanged(object sender, TextChangedEventArgs e)
    {
        try
        {
            if (!string.IsNullOrEmpty(step3.Text) && step3.Text.Length == 1)
            {
                step4.Focus();
            }
            else
            {
                step2.Focus();
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    private void Step2_TextChanged(object sender, TextChangedEventArgs e)
    {
        try
        {
            if (!string.IsNullOrEmpty(step2.Text) && step2.Text.Length == 1)
            {
                step3.Focus();
            }
            else
            {
                step1.Focus();
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    /// <summary>
    /// The first field has no previous field, so when it is empty or holds more than one character,
    /// focus stays on step1.
    /// </summary>
    private void Step1_TextChanged(object sender, TextChangedEventArgs e)
    {
        try
        {
            if (!string.IsNullOrEmpty(step1.Text) && step1.Text.Length == 1)
            {
                step2.Focus();
            }
            else
            {
                step1.Focus();
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    /// <summary>
    /// Returns to the previous page by popping the navigation stack of the application's current
    /// main page.
    /// </summary>
    private async void BackBtn_Tapped(object sender, EventArgs e)
    {
        await Application.Current.MainPage.Navigation.PopAsync();
    }
}
