/*
 * Runs the sign-in screen. It exposes bindable label, visibility and image properties, and wraps
 * each user action in a ReactiveCommand whose handler posts its real work to the main thread and
 * returns at once. The constructor loads the translated labels from the shared language JSON, sets
 * the starting UI flags and attaches Sentry reporting to six of the eight commands it creates. The
 * two sign-in routes share static state in AppConstants.Settings. The OTP route sorts the entered
 * text into mobile, email or username, looks the account up and opens the OTP page. The password
 * route authenticates, stores tokens and profile in secure storage and opens the home page. A
 * successful online password login also caches the username with a PBKDF2 hash of the password,
 * and offline attempts are compared against that pair.
 */
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.DependencyServices;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.Service.Services.Networking;
using ALNERIO.Achievo.Util;
using ALNERIO.Achievo.Views;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reactive;
using System.Reactive.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using static ALNERIO.Achievo.Constants.AppConstants;
using ALNERIO.Achievo.OTP_Service;

namespace ALNERIO.Achievo.ViewModels;


/// <summary>
/// Every bindable property below goes through RaiseAndSetIfChanged, which raises a change
/// notification only when the new value differs from the stored one.
/// </summary>
public class LoginPageViewModel : ReactiveObject

{
    /// <summary>
    /// The password flow sets IsLoading, IsLoaderVisible and IsContentVisible together. While a
    /// request runs the loader is shown and the content hidden, and its failure paths reverse that.
    /// After a successful login the content stays hidden while the home page is pushed.
    /// </summary>
    private bool isLoading;
    public bool IsLoading
    {
        get => this.isLoading;
        set => this.RaiseAndSetIfChanged(ref this.isLoading, value);
    }
    private bool isLoaderVisible;
    public bool IsLoaderVisible
    {
        get => this.isLoaderVisible;
        set => this.RaiseAndSetIfChanged(ref this.isLoaderVisible, value);
    }

    /// <summary>
    /// Backing field for IsContentVisible, whose property is declared further down.
    /// </summary>
    private bool isContentVisible;

    /// <summary>
    /// Starts true to match PasswordVisiblity, which the constructor also sets true.
    /// ExecuteShowPasswordCommand keeps the two equal after that.
    /// </summary>
    private bool showPassword = true;

    /// <summary>
    /// Holds the eye-button icon. The string file names assigned to it become ImageSource values
    /// through MAUI's implicit conversion from string.
    /// </summary>
    private ImageSource passwordVisiblitySource;
    public ImageSource PasswordVisiblitySource
    {
        get => passwordVisiblitySource;
        set => this.RaiseAndSetIfChanged(ref this.passwordVisiblitySource, value);
    }


    private bool passwordVisiblity;
    public bool PasswordVisiblity
    {
        get => passwordVisiblity;
        set => this.RaiseAndSetIfChanged(ref this.passwordVisiblity, value);
    }
    private ImageSource theProgramLogo = ImageSource.FromFile("loginlogo.png");
    public ImageSource TheProgramLogo
    {
        get => theProgramLogo;
        set => this.RaiseAndSetIfChanged(ref this.theProgramLogo, value);
    }

    /// <summary>
    /// Flips PasswordVisiblity, then chooses the icon file and copies the new value into
    /// ShowPassword. For example, starting from true, one call gives false, "eye_icon_show.png" and
    /// ShowPassword false, and a second call restores all three. It runs synchronously, so an
    /// exception here would reach the command's ThrownExceptions handler.
    /// </summary>
    private IObservable<System.Reactive.Unit> ExecuteShowPasswordCommand()
    {
        PasswordVisiblity = !PasswordVisiblity;
        if (PasswordVisiblity)
        {
            PasswordVisiblitySource = "eye_icon_hide.png";
            ShowPassword = true;
        }
        else
        {
            PasswordVisiblitySource = "eye_icon_show.png";
            ShowPassword = false;
        }
        return Observable.Return<System.Reactive.Unit>(System.Reactive.Unit.Default);
    }

    /// <summary>
    /// Loginbtns and IsEnable are always changed as a pair by the OTP flow. They are cleared while
    /// the account lookup runs, and ExecuteGetUserInfoFromMobile sets them back on each of its
    /// outcomes, including its catch.
    /// </summary>
    private bool loginbtns;
    public bool Loginbtns
    {
        get => this.loginbtns;
        set => this.RaiseAndSetIfChanged(ref this.loginbtns, value);
    }

    private bool isEnable;
    public bool IsEnable
    {
        get => this.isEnable;
        set => this.RaiseAndSetIfChanged(ref this.isEnable, value);
    }
    public bool IsContentVisible
    {
        get => this.isContentVisible;
        set => this.RaiseAndSetIfChanged(ref this.isContentVisible, value);
    }

    public bool ShowPassword
    {
        get => this.showPassword;
        set => this.RaiseAndSetIfChanged(ref this.showPassword, value);
    }




    /// <summary>
    /// getLanguage fills the translated label fields. mobileText is assigned directly by the OTP
    /// lookup, so that write raises no change notification for MobileText.
    /// </summary>
    private string mobileText;
    private string usernameText;
    private string emailText;
    private string passwordText;
    private string _btnSubmit;
    private string passwordTextTrans;
    private string _btnOTP;
    private string userNameText;
    private string btnActivate;
    private string activationText;
    private string resetHereText;
    private string forgotPasswordText;
    private string _btnSelfRegister;
    private string enrollText;
    private string privacyPolicyText;
    private string termsofUseText;
    private string activationCodeText;
    private string ctryCodeText;

    public ReactiveCommand<Unit, Unit> ShowAlert { get; set; }
    public ReactiveCommand<Unit, Unit> ShowAlertConfig { get; set; }
    public ReactiveCommand<Unit, Unit> ShowToast { get; set; }

    //Show spinner

    public ReactiveCommand<Unit, long> ShowSpinner { get; set; }
    public ReactiveCommand<Unit, long> ShowSpinnerDispose { get; set; }

    public string message { get; set; }
    public string ToastMessage { get; set; }
    public string AlertMessage { get; set; }

    public Acr.UserDialogs.AlertConfig Alert { get; set; }

    public bool DisposeSpinner { get; set; }
    public ReactiveCommand<Unit, Unit> theBtnOTPCommand { get; set; }
    public ReactiveCommand<Unit, Unit> TheTermsAndConditionsTapped { get; }
    public ReactiveCommand<Unit, Unit> ThePrivacyPolicyTapped { get; }
    public ReactiveCommand<Unit, Unit> TheSubmitCommand { get; }
    public ReactiveCommand<Unit, Unit> ActivateAccountCommand { get; }
    public ReactiveCommand<Unit, Unit> TheUserInfoCommand { get; set; }
    public ReactiveCommand<Unit, Unit> RegisterUserCommand { get; }
    public ReactiveCommand<Unit, Unit> TheForgotPasswordCommand { get; }
    public ReactiveCommand<Unit, Unit> TheShowPasswordCommand { get; }

    /// <summary>
    /// Sets up the page state in order: theme colour, translated labels, the starting visibility
    /// flags, and finally the commands and their exception handlers.
    /// </summary>
    public LoginPageViewModel()
    {
        TheProgramLogo = ImageSource.FromFile("loginlogo.png");
        // A non-empty configured colour is stored in the resource dictionary as the raw string.
        // Otherwise a Color parsed from the hex literal is stored, so the "primaryColor" entry can
        // hold either type.
        if (!String.IsNullOrEmpty(AppConstants.ApiUrl.InstanceInfoData.PrimaryColor))
        {
            Microsoft.Maui.Controls.Application.Current.Resources["primaryColor"] = AppConstants.ApiUrl.InstanceInfoData.PrimaryColor;
        }
        else
        {
            Microsoft.Maui.Controls.Application.Current.Resources["primaryColor"] = Color.FromArgb("#f7931e");
        }
        // getLanguage is async void but contains no await, so it finishes before the next line.
        // The labels and AppConstants.ApiUrl.SelectedCultureTrans, which the toast messages
        // elsewhere read, are therefore set before any command can run.
        getLanguage();
        Loginbtns = true;
        IsEnable = true;
        IsLoaderVisible = false;
        IsContentVisible = true;
        PasswordVisiblity = true;
        PasswordVisiblitySource = "eye_icon_hide.png";
        // Each lambda calls a handler and throws away the observable it returns. Because the
        // handlers only post work to the main thread, each command completes as soon as that work
        // is queued.
        TheSubmitCommand = ReactiveCommand.Create(() => { ExecuteSubmitCommand(); });
        ActivateAccountCommand = ReactiveCommand.Create(() => { ExecuteActivateAccount(); });
        RegisterUserCommand = ReactiveCommand.Create(() => { ExecuteRegisterUser(); });
        TheForgotPasswordCommand = ReactiveCommand.Create(() => { ExecuteForgotPasswordCommand(); });
        TheShowPasswordCommand = ReactiveCommand.Create(() => { ExecuteShowPasswordCommand(); });

        theBtnOTPCommand = ReactiveCommand.Create(() => { ExecuteBtnOTPCommand(); });

        TheTermsAndConditionsTapped = ReactiveCommand.Create(() => { ExecuteTermsAndConditionsTapped(); });
        ThePrivacyPolicyTapped = ReactiveCommand.Create(() => { ExecutePrivacyPolicyTapped(); });
        // ThrownExceptions only receives exceptions thrown synchronously inside a command's
        // lambda. Failures inside the main-thread callbacks are not routed here; those callbacks
        // handle them with their own try/catch blocks.
        TheSubmitCommand.ThrownExceptions.Subscribe(ex =>
        {
            Sentry.SentrySdk.CaptureException(ex);
        });

        ActivateAccountCommand.ThrownExceptions.Subscribe(ex =>
        {
            Sentry.SentrySdk.CaptureException(ex);
        });

        RegisterUserCommand.ThrownExceptions.Subscribe(ex =>
        {
            Sentry.SentrySdk.CaptureException(ex);
        });

        TheForgotPasswordCommand.ThrownExceptions.Subscribe(ex =>
        {
            Sentry.SentrySdk.CaptureException(ex);
        });

        theBtnOTPCommand.ThrownExceptions.Subscribe(ex =>
        {
            Sentry.SentrySdk.CaptureException(ex);
        });

        TheShowPasswordCommand.ThrownExceptions.Subscribe(ex =>
        {
            Sentry.SentrySdk.CaptureException(ex);
        });
    }

    /// <summary>
    /// Parses the full language list from AppConstants.ApiUrl.ApiLanguageJson, stores it as
    /// MultiLanguage, and picks the entry for the user's culture. It then copies 13 translated
    /// strings from that entry into the label properties. Any parse or lookup exception is written
    /// to the console and sent to Sentry, which leaves the labels unset.
    /// </summary>
    private async void getLanguage()
    {
        try
        {
            AppConstants.ApiUrl.MultiLanguage = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Language>>(AppConstants.ApiUrl.ApiLanguageJson);
            List<Language> multilangList = AppConstants.ApiUrl.MultiLanguage;

            // When the user has no culture set, SelectedCultureTrans keeps its previous value and
            // no label is assigned.
            if (!String.IsNullOrEmpty(ALNERIO.Achievo.Models.Global.userdata.culture))
            {
                // The comparison lowercases both sides, so a stored culture of "EN-us" matches an
                // entry named "en-US". With duplicate names the first entry wins. With no match
                // SelectedCultureTrans becomes null and the labels stay as they were.
                AppConstants.ApiUrl.SelectedCultureTrans = multilangList.ToList().Where(x => x.CultureName.ToLower() == ALNERIO.Achievo.Models.Global.userdata.culture.ToLower()).FirstOrDefault();
                if (AppConstants.ApiUrl.SelectedCultureTrans != null)
                {
                    btnSubmit = AppConstants.ApiUrl.SelectedCultureTrans.btnSubmitTrans;
                    PasswordTextTrans = AppConstants.ApiUrl.SelectedCultureTrans.PasswordTextTrans;
                    btnOTP = AppConstants.ApiUrl.SelectedCultureTrans.btnOTPTrans;
                    UserNameText = AppConstants.ApiUrl.SelectedCultureTrans.UserNameTrans;
                    BtnActivate = AppConstants.ApiUrl.SelectedCultureTrans.BtnActivateTrans;
                    ActivationText = AppConstants.ApiUrl.SelectedCultureTrans.ActivationTextTrans;
                    ResetHereText = AppConstants.ApiUrl.SelectedCultureTrans.ResetHereTextTrans;
                    ForgotPasswordText = AppConstants.ApiUrl.SelectedCultureTrans.ForgotPasswordTextTrans;
                    EnrollText = AppConstants.ApiUrl.SelectedCultureTrans.EnrollTextTrans;
                    btnSelfRegister = AppConstants.ApiUrl.SelectedCultureTrans.btnSelfRegisterTrans;
                    PrivacyPolicyText = AppConstants.ApiUrl.SelectedCultureTrans.PrivacyPolicyTrans;
                    TermsofUseText = AppConstants.ApiUrl.SelectedCultureTrans.TermsofUseTrans;
                    ActivationCodeText = AppConstants.ApiUrl.SelectedCultureTrans.ActivationCodeTrans;
                }
            }
            else
            {
                Console.WriteLine("failed language");
            }
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
            Sentry.SentrySdk.CaptureException(e);
        }
    }

    /// <summary>
    /// Fetches the system settings and keeps only defaultPlatformLanguage in
    /// AppConstants.ApiUrl.DefaultPlatformLanguage. It has no try/catch, so request or parse errors
    /// go to whoever awaits it.
    /// </summary>
    async Task GetSystemSettings()
    {
        var result = await App.loginService.GetSystemSettings();
        AppConstants.ApiUrl.DefaultPlatformLanguage = Newtonsoft.Json.JsonConvert.DeserializeObject<SystemSettingsModel.SystemSettings>(result.Content).defaultPlatformLanguage;
    }
    /// <summary>
    /// The translated label properties from here down are filled by getLanguage. MobileText,
    /// PasswordText, EmailText, UsernameText and CtryCodeText hold user input instead.
    /// </summary>
    public string btnSelfRegister
    {
        get => this._btnSelfRegister;
        set => this.RaiseAndSetIfChanged(ref this._btnSelfRegister, value);
    }
    public string EnrollText
    {
        get => this.enrollText;
        set => this.RaiseAndSetIfChanged(ref this.enrollText, value);
    }
    public string ForgotPasswordText
    {
        get => this.forgotPasswordText;
        set => this.RaiseAndSetIfChanged(ref this.forgotPasswordText, value);
    }
    public string ResetHereText
    {
        get => this.resetHereText;
        set => this.RaiseAndSetIfChanged(ref this.resetHereText, value);
    }
    public string ActivationText
    {
        get => this.activationText;
        set => this.RaiseAndSetIfChanged(ref this.activationText, value);
    }
    public string BtnActivate
    {
        get => this.btnActivate;
        set => this.RaiseAndSetIfChanged(ref this.btnActivate, value);
    }
    public string UserNameText
    {
        get => this.userNameText;
        set => this.RaiseAndSetIfChanged(ref this.userNameText, value);
    }
    public string btnOTP
    {
        get => this._btnOTP;
        set => this.RaiseAndSetIfChanged(ref this._btnOTP, value);
    }

    public string PasswordTextTrans
    {
        get => passwordTextTrans;
        set => this.RaiseAndSetIfChanged(ref this.passwordTextTrans, value);
    }
    public string btnSubmit
    {
        get => this._btnSubmit;
        set => this.RaiseAndSetIfChanged(ref this._btnSubmit, value);
    }
    public string MobileText
    {
        get => this.mobileText;
        set => this.RaiseAndSetIfChanged(ref this.mobileText, value);
    }

    public string PrivacyPolicyText
    {
        get => this.privacyPolicyText;
        set => this.RaiseAndSetIfChanged(ref this.privacyPolicyText, value);
    }
    public string TermsofUseText
    {
        get => this.termsofUseText;
        set => this.RaiseAndSetIfChanged(ref this.termsofUseText, value);
    }
    public string ActivationCodeText
    {
        get => this.activationCodeText;
        set => this.RaiseAndSetIfChanged(ref this.activationCodeText, value);
    }
    /// <summary>
    /// ExecuteSubmitCommand trims this value and writes it back before validating, so the bound
    /// entry shows the trimmed text.
    /// </summary>
    public string PasswordText
    {
        get => this.passwordText;
        set => this.RaiseAndSetIfChanged(ref this.passwordText, value);
    }
    public string EmailText
    {
        get => this.emailText;
        set => this.RaiseAndSetIfChanged(ref this.emailText, value);
    }
    /// <summary>
    /// Both sign-in routes read the identifier from this property: ExecuteBtnOTPCommand directly
    /// and ExecuteSubmitCommand after trimming it in place.
    /// </summary>
    public string UsernameText
    {
        get => this.usernameText;
        set => this.RaiseAndSetIfChanged(ref this.usernameText, value);
    }
    public string CtryCodeText
    {
        get => this.ctryCodeText;
        set => this.RaiseAndSetIfChanged(ref this.ctryCodeText, value);
    }




    /// <summary>
    /// Starts the OTP sign-in. It rejects an empty identifier, disables the login buttons, and
    /// checks connectivity. It then records which kind of identifier was entered in
    /// AppConstants.Settings.LoginType and hands off to ExecuteGetUserInfoFromMobile with the same
    /// word as the lookup mode.
    /// </summary>
    private IObservable<Unit> ExecuteBtnOTPCommand()
    {
        Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(async () =>
        {
            try
            {
                // Checked before the buttons are disabled, so an empty entry only shows the
                // mandatory-user toast.
                if (string.IsNullOrEmpty(UsernameText))
                {
                    DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.userMandatory);
                    this.Loginbtns = true;
                    this.IsEnable = true;
                    return;
                }

                this.Loginbtns = false;
                this.IsEnable = false;

                // Both tests run before branching. Mobile is checked first, so text that passes
                // both rules takes the mobile route, and anything that passes neither, such as a
                // malformed email, is sent as a username.
                bool isValidMobile = StringUtil.isValidMobileNumber(UsernameText);
                bool isValidMail = StringUtil.IsValidEmail(UsernameText);


                if (!NetworkConnector.CheckInternetConnectivity())
                {
                    DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.InternetDisconnectTrans);
                    this.Loginbtns = true;
                    this.IsEnable = true;
                    return;
                }


                // Awaiting the returned IObservable waits for its last value. Observable.Return
                // supplies that value at once, so this callback ends before the posted lookup
                // runs, and the catch below never sees lookup errors.
                if (isValidMobile)
                {
                    AppConstants.Settings.LoginType = "mobile";
                    await this.ExecuteGetUserInfoFromMobile("mobile"); 
                }
                else if (isValidMail)
                {
                    AppConstants.Settings.LoginType = "email";
                    await this.ExecuteGetUserInfoFromMobile("email");
                }
                else
                {
                    AppConstants.Settings.LoginType = "username";
                    await this.ExecuteGetUserInfoFromMobile("username"); 
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        });

        return Observable.Return<System.Reactive.Unit>(System.Reactive.Unit.Default);
    }


    /// <summary>
    /// When online, pushes the self-registration page onto the current main page's navigation
    /// stack. Otherwise it only shows the disconnected toast.
    /// </summary>
    private IObservable<Unit> ExecuteRegisterUser()
    {
        Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(async () =>
        {
            if (!NetworkConnector.CheckInternetConnectivity())
            {
                DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.InternetDisconnectTrans);
            }
            else
            {
                await Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.PushAsync(new SelfRegistrationPage());
            }
        });
        return Observable.Return<System.Reactive.Unit>(System.Reactive.Unit.Default);
    }


    /// <summary>
    /// Same connectivity gate as registration, then pushes the forgot-password page.
    /// </summary>
    private IObservable<Unit> ExecuteForgotPasswordCommand()
    {
        Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(async () =>
        {
            if (!NetworkConnector.CheckInternetConnectivity())
            {
                DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.InternetDisconnectTrans);
            }
            else
            {
                await Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.PushAsync(new ForgotPasswordContentPage());
            }
        });
        return Observable.Return<System.Reactive.Unit>(System.Reactive.Unit.Default);
    }

    /// <summary>
    /// When online, opens the configured terms URL with the system launcher. An empty or malformed
    /// URL string makes the Uri constructor throw before Launcher is reached.
    /// </summary>
    private IObservable<Unit> ExecuteTermsAndConditionsTapped()
    {
        Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(async () =>
        {
            if (!NetworkConnector.CheckInternetConnectivity())
            {
                DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.InternetDisconnectTrans);
            }
            else
            {
                await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync(new Uri(AppConstants.ApiUrl.TermsAndConditionsUrl));
            }

        });
        return Observable.Return<System.Reactive.Unit>(System.Reactive.Unit.Default);
    }
    /// <summary>
    /// Same as the terms handler, but opens AppConstants.ApiUrl.PrivacyPolicyUrl.
    /// </summary>
    private IObservable<Unit> ExecutePrivacyPolicyTapped()
    {
        Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(async () =>
        {
            if (!NetworkConnector.CheckInternetConnectivity())
            {
                DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.InternetDisconnectTrans);
            }
            else
            {
                await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync(new Uri(AppConstants.ApiUrl.PrivacyPolicyUrl));
            }


        });
        return Observable.Return<System.Reactive.Unit>(System.Reactive.Unit.Default);
    }
    /// <summary>
    /// When online, pushes the account activation page. Offline it shows the disconnected toast.
    /// </summary>
    private IObservable<Unit> ExecuteActivateAccount()
    {
        Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(async () =>
        {
            if (!NetworkConnector.CheckInternetConnectivity())
            {
                DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.InternetDisconnectTrans);
            }
            else
            {
                await Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.PushAsync(new ActivationPage());
            }

        });
        return Observable.Return<System.Reactive.Unit>(System.Reactive.Unit.Default);
    }


    /// <summary>
    /// Looks up the account for the entered identifier in the given mode ("mobile", "email" or
    /// "username"). On success it requests an OTP, stores the reference ID, starts SMS listening
    /// and opens the OTP page with the identifier. Every failure branch and the catch re-enable the
    /// login buttons.
    /// </summary>
    private IObservable<Unit> ExecuteGetUserInfoFromMobile(string LoginMode)
    {
        Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(async () =>
        {
            try
            {
            // Takes a copy of the identifier into the backing field. The same value is sent to the
            // lookup, stored as the current user name and passed to OTPLoginPage.
            mobileText = UsernameText;
            var result = await App.loginService.GetUserAccountDetails(mobileText, LoginMode);

            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {

                AppConstants.Settings.IsOTPLogin = true;
                Settings.CurrentUserName = mobileText;

                // A body of "null" deserializes to null and takes the invalid-username branch
                // below, even though the status was OK.
                var data = Newtonsoft.Json.JsonConvert.DeserializeObject<AcctDetails>(result.Content.ToString());

                if (data != null)
                {
                    // The account id is stored on the shared user data before the OTP request is
                    // sent. SendOTPAsync takes no arguments, so nothing else in this call
                    // identifies the account.
                    Global.userdata.id = data.id.ToString();
                    var res = await App.loginService.SendOTPAsync();
                    if (res.StatusCode.Equals(HttpStatusCode.OK))
                    {
                        // These set the state the OTP page reads: the OTP purpose ("Login"), a
                        // false activation flag in secure storage, and the reference ID from the
                        // OTP response body.
                        AppConstants.OTPType = "Login";
                        await Microsoft.Maui.Storage.SecureStorage.SetAsync(AppStrings.IsUserActivation, "false");
                        AppConstants.Settings.ReferenceID = Newtonsoft.Json.JsonConvert.DeserializeObject<OTPResponse>(res.Content).ReferenceID;
                        try
                        {
                            // Starts listening for the incoming SMS before the OTP page is pushed
                            // below.
                            Microsoft.Maui.ApplicationModel.MainThread.InvokeOnMainThreadAsync(async () =>
                            {
                                CommonServices.ListenToSmsRetriever();
                            });
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e);
                        }

                        // The buttons are re-enabled before navigation so they are usable if the
                        // user comes back to this page.
                        Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            this.Loginbtns = true;
                            this.IsEnable = true;
                            await Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.PushAsync(new OTPLoginPage(mobileText));
                        });

                    }
                    else
                    {
                        DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.SomethigWentWrongTrans);
                        this.Loginbtns = true;
                        this.IsEnable = true;
                    }


                }
                else
                {
                    DependencyService.Get<IToast>().ShowToastMsg(AppStrings.InvalidUsername);
                    this.Loginbtns = true;
                    this.IsEnable = true;
                }
            }
            else
            {
                // Buttons are restored first, so every non-OK status re-enables them whatever
                // message follows.
                this.Loginbtns = true;
                this.IsEnable = true;

                if (result.StatusCode == HttpStatusCode.BadRequest)
                {
                    // The first non-null error list wins in this order: UserInvalid,
                    // MobileInvalid, EmailInvalid, ParticipantNotActivated, and only the first
                    // message in it is shown. For example, a body with both UserInvalid and
                    // MobileInvalid shows only UserInvalid[0]. An empty UserInvalid array throws
                    // on [0] and is caught right here, while an empty array in a later branch
                    // reaches the outer catch.
                    var data = Newtonsoft.Json.JsonConvert.DeserializeObject<ValidateErrorResponse>(result.Content);
                    if (data.ModelState.UserInvalid != null)
                    {
                        try
                        {
                            DependencyService.Get<IToast>().ShowToastMsg(data.ModelState.UserInvalid[0]);
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e);
                        }
                    }
                    else if (data.ModelState.MobileInvalid != null)
                    {
                        DependencyService.Get<IToast>().ShowToastMsg(data.ModelState.MobileInvalid[0]);
                    }
                    else if (data.ModelState.EmailInvalid != null)
                    {
                        DependencyService.Get<IToast>().ShowToastMsg(data.ModelState.EmailInvalid[0]);
                    }
                    else if (data.ModelState.ParticipantNotActivated != null)
                    {
                        DependencyService.Get<IToast>().ShowToastMsg(data.ModelState.ParticipantNotActivated[0]);
                    }
                    else
                    {
                        // None of the four known lists is present, so the top-level Message from
                        // the error body is shown.
                        DependencyService.Get<IToast>().ShowToastMsg(data.Message);
                    }
                }
                else
                {
                    // Any status other than OK or BadRequest gets this fixed, untranslated text.
                    DependencyService.Get<IToast>().ShowToastMsg($"something went wrong");
                }
            }
            }
            catch (Exception ex)
            {
                // Exceptions in the lookup only re-enable the buttons. No toast is shown.
                Console.WriteLine(ex);
                this.Loginbtns = true;
                this.IsEnable = true;
            }
        });

        return Observable.Return<System.Reactive.Unit>(System.Reactive.Unit.Default);
    }

    /// <summary>
    /// Builds a login activity record from device and app info and posts it with the stored bearer
    /// token. It is async void and catches everything, so a failure never reaches the caller;
    /// errors are only written to the console.
    /// </summary>
    public async void SendLoginReport()
    {
        try
        {
           
            var _report = new LoginReport();
            // Month/day/year followed by hour, minute and second. "hh" is the 12-hour clock field
            // and the format has no AM/PM marker.
            _report.LoginDateTime = DateTimeOffset.Now.ToString("MM/dd/yyyy, hh:mm:ss").ToString();
            _report.Source = "MobileApp";

            _report.browserName = Microsoft.Maui.Devices.DeviceInfo.Platform.ToString();
            // Combines the OS version and the app version into one string with "| App VER |"
            // between them. userAgent below uses the same pipe style for manufacturer, model and
            // device name.
            _report.browserVersion = $"{Microsoft.Maui.Devices.DeviceInfo.VersionString}| App VER |{Microsoft.Maui.ApplicationModel.VersionTracking.CurrentVersion}";
            _report.userAgent = $"Make | {Microsoft.Maui.Devices.DeviceInfo.Manufacturer} | Model | {Microsoft.Maui.Devices.DeviceInfo.Model} | Device Name | {Microsoft.Maui.Devices.DeviceInfo.Name}";
            // Both values come from shared settings that ExecuteSubmitCommand writes before this
            // method is started.
            _report.loginType = AppConstants.Settings.LoginType;
            _report.loginMethod = AppConstants.Settings.LoginMode;

            string access_token = await Microsoft.Maui.Storage.SecureStorage.GetAsync(AppStrings.BearerToken);
            // Uses the static AppConstants.bearerToken, which ExecuteSubmitCommand sets from the
            // authentication response just before starting this report.
            var result = await App.loginService.LoginActivityReport(_report, AppConstants.bearerToken);

            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                try
                {

                    Microsoft.Maui.Controls.Device.BeginInvokeOnMainThread(() =>
                    {
                    });
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
        }
    }
    /// <summary>
    /// The offline sign-in keeps only this salted hash of the password, never the password itself.
    /// </summary>
    static string HashPassword(string username, string password)
    {
        // Runs PBKDF2 with 100,000 SHA-256 iterations, using the username's UTF-8 bytes as the
        // salt. The same password under two usernames therefore gives different hashes. The
        // 32-byte result is Base64-encoded into a 44-character string (11 groups of 3 bytes, 4
        // characters each, with the last group padded). Callers trim both inputs, so the stored
        // and compared hashes are built from the same text.
        return Convert.ToBase64String(System.Security.Cryptography.Rfc2898DeriveBytes.Pbkdf2(password, System.Text.Encoding.UTF8.GetBytes(username), 100000, System.Security.Cryptography.HashAlgorithmName.SHA256, 32));
    }

    /// <summary>
    /// Handles the password sign-in. It trims and validates the input, gates offline attempts
    /// against the cached credentials, classifies the identifier, and checks that the account
    /// exists before authenticating. On success it stores the login flags, tokens and profile,
    /// caches the credentials when online, sends the login report and pushes the home page. Each
    /// failure hides the loader and shows a toast, and any exception ends in the catch at the
    /// bottom with a generic message.
    /// </summary>
    private IObservable<Unit> ExecuteSubmitCommand()
    {
        Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(async () =>
        {
            try
            {
                // The trimmed values are written back through the properties, so the bound entries
                // update and every later read sees the trimmed text.
                if (UsernameText != null)
                {
                    UsernameText = UsernameText.Trim();
                }
                if (PasswordText != null)
                {
                    PasswordText = PasswordText.Trim();
                }

                if (!String.IsNullOrEmpty(UsernameText))
                {
                    if (String.IsNullOrEmpty(PasswordText))
                    {
                        IsLoaderVisible = false;
                        IsLoading = false;
                        IsContentVisible = true;
                        DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.PwdMandatory);
                        return;
                    }

                    // This variable is true when CheckInternetConnectivity reports no connection.
                    // Both cached values are read regardless, and lastLoggedUser is used again
                    // after a successful login to set IsFirstLogin.
                    var IsInternetConnected = !NetworkConnector.CheckInternetConnectivity();
                    var lastLoggedUser = await NetworkConnector.CheckPreloggedInData("PreLoggedInUsername");

                    var lastLoggedUserPass = await NetworkConnector.CheckPreloggedInData("PreLoggedInPassword");

                    if (IsInternetConnected)
                    {
                        // Offline, both the username and the hash of the entered password must
                        // equal the cached pair. With nothing cached, the null values never match,
                        // so the previous-login toast is shown and the method returns. When both
                        // match, execution continues to the network sign-in path below.
                        if (lastLoggedUser != UsernameText.Trim() || lastLoggedUserPass != HashPassword(UsernameText.Trim(), PasswordText.Trim()))
                        {
                            DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.PreviousLoginToast);
                            return;
                        }

                    }


                    // Loader shown and content hidden from here until a result arrives. The
                    // IsOTPLogin flag is cleared so later pages treat this as a password login.
                    IsLoaderVisible = true;
                    IsLoading = true;
                    IsContentVisible = false;
                    AppConstants.Settings.IsOTPLogin = false;

                  // Same classification order as the OTP route: mobile, then email, then any
                  // non-empty text as a username. If no test passes, LoginType keeps whatever
                  // value an earlier login left there.
                  bool IsValidMobile =  StringUtil.isValidMobileNumber(this.UsernameText);
                    bool IsValidEmail = StringUtil.IsValidEmail(this.UsernameText);
                    bool IsValidUserName = !string.IsNullOrEmpty(this.UsernameText);


                    if (IsValidMobile)
                    {
                        AppConstants.Settings.LoginType = "mobile";

                    }
                    else if (IsValidEmail)
                    {
                        AppConstants.Settings.LoginType = "email";

                    }
                    else if (IsValidUserName)
                    {
                        AppConstants.Settings.LoginType = "username";

                    }

                    var bMobile = AppConstants.Settings.LoginType == "mobile" ? true : false;
                    var bUser = AppConstants.Settings.LoginType == "username" ? true : false;
                    var bEmail = AppConstants.Settings.LoginType == "email" ? true : false;
                    // The activation flag is cleared in secure storage, and LoginMode is set to
                    // "login". SendLoginReport later sends LoginMode as loginMethod.
                    await Microsoft.Maui.Storage.SecureStorage.SetAsync(AppStrings.IsUserActivation, "false");

                AppConstants.Settings.LoginMode = "login";
                    if (bUser || bEmail || bMobile)
                    {
                        Regex r = new Regex(@"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$");

                        if (String.IsNullOrEmpty(this.passwordText))
                        {
                            IsLoaderVisible = false;
                            IsLoading = false;
                            IsContentVisible = true;
                            DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.PwdMandatory);
                        }
                        else if (String.IsNullOrEmpty(this.usernameText))
                        {
                            IsLoaderVisible = false;
                            IsLoading = false;
                            IsContentVisible = true;

                            if (bUser)
                            {
                                DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.userMandatory);
                                return;
                            }
                            else
                            {
                                DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.EmailMandatory);
                                return;
                            }

                        }
                        else if (bEmail && !r.IsMatch(this.usernameText.Trim()))
                        {
                            DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.ValidEmailToast);
                        }
                        else
                        {
                            // The account must exist before authentication is tried. A body that
                            // deserializes to null sends the flow to the per-type
                            // invalid-identifier toasts further down.
                            var respo = await App.loginService.GetUserAccountDetails(this.usernameText, AppConstants.Settings.LoginType);
                            if (Newtonsoft.Json.JsonConvert.DeserializeObject<AcctDetails>(respo.Content.ToString()) != null)
                            {
                                Global.userdata.username = this.usernameText;


                                var result = await App.loginService.AuthenticateAsync(this.usernameText, this.passwordText);
                                if (result.StatusCode == System.Net.HttpStatusCode.OK)
                                {
                                    // The logged-in flag is written to both secure storage and
                                    // preferences. The current culture is saved under
                                    // "updatedLang" so it can be put back after the profile fetch
                                    // replaces the user data.
                                    await Microsoft.Maui.Storage.SecureStorage.SetAsync(AppStrings.IsLoggedIn, "true");
                                    Microsoft.Maui.Storage.Preferences.Set(AppStrings.IsLoggedIn, "true");
                                    await Microsoft.Maui.Storage.SecureStorage.SetAsync("updatedLang", Global.userdata.culture);
                                    // IsFirstLoggedIn is written only when it has never been set,
                                    // so it marks only the first login on this install.
                                    if (String.IsNullOrEmpty(await Microsoft.Maui.Storage.SecureStorage.GetAsync(AppStrings.IsFirstLoggedIn)))
                                    {
                                        await Microsoft.Maui.Storage.SecureStorage.SetAsync(AppStrings.IsFirstLoggedIn, "true");
                                    }
                                    // The raw token response is stored whole, and the access token
                                    // is stored separately. The access and refresh tokens are also
                                    // kept in static fields for later requests, including
                                    // SendLoginReport.
                                    await Microsoft.Maui.Storage.SecureStorage.SetAsync(AppStrings.TokenResponse, result.Content);
                                    var result1 = Newtonsoft.Json.JsonConvert.DeserializeObject<BearerTokenResponse>(result.Content);
                                    await Microsoft.Maui.Storage.SecureStorage.SetAsync(AppStrings.BearerToken, result1.AccessToken);
                                    AppConstants.bearerToken = result1.AccessToken;
                                    AppConstants.refreshToken = result1.RefreshToken;


                                    var AuthenticateData = Newtonsoft.Json.JsonConvert.DeserializeObject<BearerTokenResponse>(result.Content);

                                    var res = await App.loginService.FetchProfileInfoAsync(result1.AccessToken);
                                    if (res != null)
                                    {
                                        Microsoft.Maui.Storage.Preferences.Set(AppStrings.UserData, res.Content);
                                        await Microsoft.Maui.Storage.SecureStorage.SetAsync(AppStrings.UserData, res.Content);
                                        // The fetched profile replaces Global.userdata, which
                                        // would drop the culture chosen before login. The culture
                                        // is therefore read back from "updatedLang" onto the new
                                        // object and then applied as the UI culture. A null
                                        // culture name makes the CultureInfo constructor throw,
                                        // and that exception lands in the outer catch.
                                        Global.userdata = Newtonsoft.Json.JsonConvert.DeserializeObject<UserData>(res.Content);
                                        var instances = Global.userdata;
                                        instances.culture = await Microsoft.Maui.Storage.SecureStorage.GetAsync("updatedLang");
                                        instances = null;
                                        System.Globalization.CultureInfo.CurrentUICulture = new System.Globalization.CultureInfo(Global.userdata.culture);
                                    }
                                    // Credentials are cached only while online. The stored pair is
                                    // the trimmed username and its PBKDF2 hash, which the offline
                                    // gate above compares against.
                                    if (NetworkConnector.CheckInternetConnectivity())
                                    {
                                        await Akavache.JsonSerializationMixin.InsertObject<string>(Akavache.BlobCache.UserAccount, "PreLoggedInUsername", this.UsernameText.Trim());
                                        await Akavache.JsonSerializationMixin.InsertObject<string>(Akavache.BlobCache.UserAccount, "PreLoggedInPassword", HashPassword(this.UsernameText.Trim(), this.PasswordText.Trim()));
                                        // SendLoginReport is async void, so the task from Task.Run
                                        // completes once the report method reaches its first
                                        // await. Navigation below does not wait for the report to
                                        // be sent.
                                        await Task.Run(() => SendLoginReport());
                                    }
                                    try
                                    {
                                        // IsFirstLogin is true only when a cached username exists
                                        // and differs from the entered one after lowercasing and
                                        // trimming. For example, a cached "user1" and an entered "
                                        // USER1 " give false, while a cached "user1" and an
                                        // entered "user2" give true. With no cached user it stays
                                        // false.
                                        bool IsFirstLogin = false;
                                        if (lastLoggedUser != null && UsernameText != null)
                                        {
                                            if (lastLoggedUser.ToLower().Trim() != UsernameText.ToLower().Trim())
                                            {
                                                IsFirstLogin = true;
                                            }
                                        }

                                        IsLoaderVisible = false;
                                        IsLoading = false;
                                        IsContentVisible = false;

                                        // The two pushes differ only in the first HomePage
                                        // argument, which takes the value of
                                        // Settings.ShouldShowIntroBlocks.
                                        if (Settings.ShouldShowIntroBlocks)
                                        {
                                            await Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.PushAsync(new HomePage(true, IsFirstLogin, false, true));
                                        }
                                        else
                                        {
                                            await Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.PushAsync(new HomePage(false, IsFirstLogin, false, true));
                                        }
                 
                                    }
                                    catch (Exception e)
                                    {
                                        Console.WriteLine(e);
                                    }

                                    AuthenticateData = null;
                                }
                                else
                                {
                                    // Authentication was refused. The loader is hidden, the body
                                    // is parsed as BadRequestResponse, and its ErrorDescription is
                                    // shown whatever the status code.
                                    IsLoaderVisible = false;
                                    IsLoading = false;
                                    IsContentVisible = true;
                                    BadRequestResponse data = Newtonsoft.Json.JsonConvert.DeserializeObject<BadRequestResponse>(result.Content);
                                    if (result.StatusCode == HttpStatusCode.BadRequest)
                                    {
                                      DependencyService.Get<IToast>().ShowToastMsg(data.ErrorDescription);
                                    }
                                    else
                                    {
                                        DependencyService.Get<IToast>().ShowToastMsg(data.ErrorDescription);
                                    }
                                }
                                result = null;
                            }
                            else
                            {
                                // The account lookup returned nothing. The toast is chosen by
                                // LoginType, and no toast is shown if LoginType holds any other
                                // value.
                                IsLoaderVisible = false;
                                IsLoading = false;
                                IsContentVisible = true;
                                if (AppConstants.Settings.LoginType == "mobile")
                                {
                                    DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.InvalidPhTrans);
                                }
                                else if (AppConstants.Settings.LoginType == "username")
                                {
                                    DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.InvaliduserName);
                                }
                                else if (AppConstants.Settings.LoginType == "email")
                                {
                                    DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.InvalidEmailId);
                                }
                            }

                        }

                    }
                    else
                    {
                        IsLoaderVisible = false;
                        IsLoading = false;
                        IsContentVisible = true;
                        DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.userMandatory);
                    }


                }
                else
                {
                    // Reached when the trimmed username is null or empty.
                    IsLoaderVisible = false;
                    IsLoading = false;
                    IsContentVisible = true;
                    DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.userMandatory);
                }
            }
            catch (Exception e)
            {
                // Any exception in the flow, including parse failures and a null
                // SelectedCultureTrans, ends here. The loader is hidden and the generic translated
                // error toast is shown.
                Console.WriteLine(e.Message);
                IsLoaderVisible = false;
                IsLoading = false;
                IsContentVisible = true;
                DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.SomethigWentWrongTrans);
            }
        });

        return Observable.Return<System.Reactive.Unit>(System.Reactive.Unit.Default);
    }

}
