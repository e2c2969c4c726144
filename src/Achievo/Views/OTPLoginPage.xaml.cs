/*
 * Drives a screen for entering a six-digit one-time code, one character per entry box, with a
 * "activation" mode that swaps which header and info texts are shown. The constructor wires
 * TextChanged handlers that move focus forward when a box gets a character and back when it is
 * emptied; the last box's handler submits through the view model. On each activation the page
 * binds its texts and boxes to the view model, starts a 30-second countdown, and subscribes to
 * MessagingCenter so a received code fills all six boxes at once. The resend button clears the
 * boxes and returns focus to the first.
 */
using ReactiveUI;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using ALNERIO.Achievo.Platforms.Android.OTP;
using ALNERIO.Achievo.ViewModels;
using ALNERIO.Achievo.DependencyServices;

namespace ALNERIO.Achievo.Views;

public partial class OTPLoginPage : ReactiveUI.Maui.ReactiveContentPage<OTPLoginPageViewModel>
{
    /// <summary>
    /// Remaining countdown seconds, shared by every timer tick; nothing in this page resets it, so
    /// a later activation that calls startTimer again starts from whatever value is left.
    /// </summary>
    int _countSeconds = 30 ;
    public OTPLoginPage(string Username)
    {
        try
        {
            InitializeComponent();
            // The passed value is shown as the mobile number, but in activation mode this label is
            // hidden.
            TheMobileNumber.Text = Username;
            if (Username == "activation")
            {
                headerText_2.IsVisible = true;
                headerText_1.IsVisible = false;
                infoText_1.IsVisible = false;
                infoText_2.IsVisible = true;
                TheMobileNumber.IsVisible = false;

            } else
            {
                headerText_2.IsVisible = false;
                headerText_1.IsVisible = true;
                infoText_1.IsVisible=true;
                infoText_2.IsVisible=false;
            }
            step1.Focus();
            // Handlers are attached after the initial focus call, so they only react to later
            // typing, pasting or programmatic fills.
            step1.TextChanged += Step1_TextChanged;
            step2.TextChanged += Step2_TextChanged;
            step3.TextChanged += Step3_TextChanged;
            step4.TextChanged += Step4_TextChanged;
            step5.TextChanged+= Step5_TextChanged;
            step6.TextChanged+= Step6_TextChanged;



            // The view model is assigned before WhenActivated so the bindings set up on activation
            // have a source to bind to.
            ViewModel = new OTPLoginPageViewModel();
            //Countdown Timer

            this.WhenActivated(disposable =>
            {
                startTimer();
                this.Bind(ViewModel, x => x.headerText_1, x => x.headerText_1.Text).DisposeWith(disposable);
                this.Bind(ViewModel, x => x.headerText_2, x => x.headerText_2.Text).DisposeWith(disposable);
                this.Bind(ViewModel, x => x.infoText_1, x => x.infoText_1.Text).DisposeWith(disposable);
                this.Bind(ViewModel, x => x.infoText_2, x => x.infoText_2.Text).DisposeWith(disposable);
                this.Bind(ViewModel, x => x.BtnReSendOTP, x => x.BtnReSendOTP.Text).DisposeWith(disposable);
                this.Bind(ViewModel, x => x.Step1, x => x.step1.Text).DisposeWith(disposable);
                this.Bind(ViewModel, x => x.Step2, x => x.step2.Text).DisposeWith(disposable);
                this.Bind(ViewModel, x => x.Step3, x => x.step3.Text).DisposeWith(disposable);
                this.Bind(ViewModel, x => x.Step4, x => x.step4.Text).DisposeWith(disposable);
                this.Bind(ViewModel, x => x.Step5, x => x.step5.Text).DisposeWith(disposable);
                this.Bind(ViewModel, x => x.Step6, x => x.step6.Text).DisposeWith(disposable);

                this.OneWayBind(ViewModel, x => x.Step1, x => x.step1.Text).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.Step2, x => x.step2.Text).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.Step3, x => x.step3.Text).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.Step4, x => x.step4.Text).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.Step5, x => x.step5.Text).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.Step6, x => x.step6.Text).DisposeWith(disposable);

                var _receiver = new ListenToSms();
                // Received codes arrive through MessagingCenter on the "OTP" message, activation
                // codes on the "ACTIVATION" message the SMS receiver sends for them.
                MessagingCenter.Subscribe<object, string>(this, Username == "activation" ? "ACTIVATION" : "OTP", (sender, otppassword) =>
                {

                    // The message can be sent off the UI thread, so the entries are only changed
                    // on the main thread.
                    Device.BeginInvokeOnMainThread(() => {


                        // Only a code of exactly six characters is split across the boxes; null or
                        // any other length shows the invalid toast instead.
                        if (otppassword != null && otppassword.Length == 6)
                        {
                            // Each assignment raises that box's TextChanged handler, so focus
                            // walks forward and filling step6 ends in SubmitCommand.
                            step1.Text = otppassword[0].ToString();
                            step2.Text = otppassword[1].ToString();
                            step3.Text = otppassword[2].ToString();
                            step4.Text = otppassword[3].ToString();
                            step5.Text = otppassword[4].ToString();
                            step6.Text = otppassword[5].ToString();
                            DependencyService.Get<IToast>().ShowToastMsg("Auto Filled OTP Succeeded");

                            // Called only after a successful six-character fill, on the receiver
                            // created for this activation.
                            _receiver.ListenToSmsRetriever();
                        }
                        else
                        {
                            DependencyService.Get<IToast>().ShowToastMsg("Invalid OTP");

                        }


                    });

                },null);
                // Ties removal of this page's "OTP" subscription to the activation scope, so it
                // runs when the page is deactivated.
                Disposable.Create(() => MessagingCenter.Unsubscribe<object, string>(this, "OTP")).DisposeWith(disposable);


                this.OneWayBind(ViewModel, x => x.TheReSendOTPCommand, x => x.BtnReSendOTP.Command).DisposeWith(disposable);

            });
        } catch (Exception ex)
        { 
            Console.WriteLine(ex);
        }
    }

    /// <summary>
    /// Empty text returns focus to step5; any non-empty text submits through the view model.
    /// </summary>
    private void Step6_TextChanged(object sender, TextChangedEventArgs e)
    {
        try
        {
            if (string.IsNullOrEmpty(step6.Text) && step6.Text.Length != 1)
            {
                step5.Focus();
            }
            else
            {
                    ViewModel.SubmitCommand();
            }
        } catch(Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    /// <summary>
    /// Steps 2 to 5 share one pattern: exactly one character moves focus to the next box, anything
    /// else (such as clearing) moves it back one box.
    /// </summary>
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
        } catch(Exception ex)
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
        } catch(Exception ex)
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
        } catch(Exception ex)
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
        } catch(Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    /// <summary>
    /// The first box has no box before it, so an empty or multi-character value keeps focus here.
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
        }catch(Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    /// <summary>
    /// Device.StartTimer keeps calling the callback once a second while it returns true. Trace from
    /// 30: the first tick shows "00:29" and returns true; the tick that takes 1 to 0 shows "00:00"
    /// and Convert.ToBoolean(0) returns false, which stops the timer.
    /// </summary>
    void startTimer()
    {
        try
        {
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {

                if (_countSeconds > 0)
                {
                    _countSeconds--;
                    CountLabel.Text = "00:" + _countSeconds.ToString("00"); ;
                    return Convert.ToBoolean(_countSeconds);
                }
                else
                {
                    // Reached only if the count was already 0 when a tick ran, as on a repeat
                    // activation.
                    CountLabel.Text = "00:00";
                    return false;

                }

            });
        } catch(Exception e)
        {
            // Only failures while scheduling the timer are reported here; exceptions inside tick
            // callbacks are not caught by this block.
            Sentry.SentrySdk.CaptureException(e);
        }
    }

    async void BackBtn_Tapped(object sender, System.EventArgs e)
    {

        // Returns to the previous page on the application's main navigation stack.
        await Application.Current.MainPage.Navigation.PopAsync();

    }

    void BtnReSendOTP_Clicked(object sender, System.EventArgs e)
    {
        try
        {
            // Clearing the boxes fires their handlers, which pull focus backward box by box, so
            // step1 is focused again afterward to start entry at the first box.
            step1.Text = string.Empty;
            step2.Text = string.Empty;
            step3.Text = string.Empty;
            step4.Text = string.Empty;
            step5.Text = string.Empty;
            step6.Text = string.Empty;
            step1.Focus();
        } catch(Exception ex) {
            Console.WriteLine(ex);
        }



    }

}
