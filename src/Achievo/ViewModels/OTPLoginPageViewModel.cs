/*
 * Backs a six-box one-time-code page and drives the code-based sign-in and account-activation
 * flows. Step1 to Step6 hold the boxes. Submit joins them in order and, depending on the stored
 * IsUserActivation flag, either validates an activation code or authenticates with the login
 * service, then saves the bearer token to SecureStorage and posts a login report. Resend clears
 * the boxes, asks for a new code and stores the returned reference ID for the current login mode.
 * State is shared through static AppConstants.Settings, Global.userdata/UserInfo and SecureStorage
 * keys, and the label texts come from the translation chosen by getLanguage at construction.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.DependencyServices;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.Service.Services.Networking;
using ALNERIO.Achievo.Views;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using ReactiveUI;
using Sentry;
using Acr.UserDialogs;
using Microsoft.Maui.Devices;
using System.Runtime;

namespace ALNERIO.Achievo.ViewModels;

public class OTPLoginPageViewModel : ReactiveObject
{
    private string type11;
    /// <summary>
    /// Every bindable property here uses RaiseAndSetIfChanged, which assigns the backing field and
    /// raises PropertyChanged only when the value actually differs, so bound views refresh without
    /// redundant notifications.
    /// </summary>
    public string Type11 
    { 
        get => type11;
        set => this.RaiseAndSetIfChanged(ref type11, value);
    }

    /// <summary>
    /// One entry per OTP box; the submit paths read these fields directly and concatenate
    /// step1..step6 in that order, and resend resets all six to empty.
    /// </summary>
    private string step1;
    private string step2;
    private string step3;
    private string step4;
    private string step5;
    private string step6;

    private string _BtnReSendOTP;
    private string _TheMobileNumber;

    private string _infoText_2;
    private string _infoText_1;

    private string _headerText_2;
    private string _headerText_1;
    /// <summary>
    /// Holds the last successful activation-OTP response; its ActivationCode replaces the typed
    /// code and its user fields are copied into the globals, and SubmitCommand also hands the code
    /// to the activation page.
    /// </summary>
    actOtpResponse fillActCode;

    /// <summary>
    /// The header and info texts start null and are filled only when getLanguage finds a
    /// translation matching the user's culture.
    /// </summary>
    public string headerText_1
    {
        get => _headerText_1;
        set => this.RaiseAndSetIfChanged(ref _headerText_1, value);
    }

    public string headerText_2
    {
        get => _headerText_2;
        set => this.RaiseAndSetIfChanged(ref _headerText_2, value);
    }

    public string infoText_1
    {
        get => _infoText_1;
        set => this.RaiseAndSetIfChanged(ref _infoText_1, value);
    }

    public string infoText_2
    {
        get => _infoText_2;
        set => this.RaiseAndSetIfChanged(ref _infoText_2, value);
    }

  

    public string TheMobileNumber
    {
        get => _TheMobileNumber;
        set => this.RaiseAndSetIfChanged(ref _TheMobileNumber, value);
    }

    /// <summary>
    /// Resend button label, taken from the selected translation's BtnReSendOTPTrans.
    /// </summary>
    public string BtnReSendOTP
    {
        get => _BtnReSendOTP;
        set => this.RaiseAndSetIfChanged(ref _BtnReSendOTP, value);
    }


    /// <summary>
    /// Bound to the first box; the digit order of the submitted code follows Step1 through Step6,
    /// so rebinding boxes in a different order changes the code sent.
    /// </summary>
    public string Step1
    {
        get => step1;
        set => this.RaiseAndSetIfChanged(ref step1, value);
    }
    public string Step2
    {
        get => step2;
        set => this.RaiseAndSetIfChanged(ref step2, value);
    }
    public string Step3
    {
        get => step3;
        set => this.RaiseAndSetIfChanged(ref step3, value);
    }
    public string Step4
    {
        get => step4;
        set => this.RaiseAndSetIfChanged(ref step4, value);
    }
    public string Step5
    {
        get => step5;
        set => this.RaiseAndSetIfChanged(ref step5, value);
    }
    public string Step6
    {
        get => step6;
        set => this.RaiseAndSetIfChanged(ref step6, value);
    }

    public ReactiveCommand<Unit, Unit> TheSubmitCommand { get; }
    public ReactiveCommand<Unit, Unit> TheReSendOTPCommand { get; }
    /// <summary>
    /// ReactiveCommand.Create wraps each Execute method with a void lambda, so the observable those
    /// methods return is ignored and each command completes as soon as its work is posted.
    /// ThrownExceptions is subscribed so a command exception is sent to Sentry instead of reaching
    /// ReactiveUI's default handler, which rethrows. getLanguage runs last so the labels are set
    /// before the page binds.
    /// </summary>
    public OTPLoginPageViewModel()
    {
        TheSubmitCommand = ReactiveCommand.Create(() => { ExecuteSubmitCommand(); });
        TheReSendOTPCommand = ReactiveCommand.Create(() => { ExecuteReSendOTPCommand(); });
        TheSubmitCommand.ThrownExceptions.Subscribe(ex => SentrySdk.CaptureException(ex));
        TheReSendOTPCommand.ThrownExceptions.Subscribe(ex => SentrySdk.CaptureException(ex));

        getLanguage();
    }

    /// <summary>
    /// async void, so callers cannot await completion or observe errors; everything is caught and
    /// written to the console. It needs the bearer token already in SecureStorage, which the submit
    /// paths guarantee by saving it before calling this.
    /// </summary>
    public async void SendLoginReport()
    {
        try
        {
            LoginReport _report = new LoginReport();
            // Formats the local time as month/day/year followed by 24-hour time with a fixed en-US
            // culture, so separators and digits do not depend on the device locale.
            _report.LoginDateTime = DateTimeOffset.Now.ToString("MM/dd/yyyy, HH:mm:ss", CultureInfo.GetCultureInfo("en-US")).ToString();
            _report.Source = "MobileApp";
            _report.browserName = DeviceInfo.Platform.ToString();
            _report.browserVersion = DeviceInfo.VersionString;
            // Builds a pipe-separated device description of the form "Make | manufacturer | Model
            // | model | Device Name | name" from MAUI DeviceInfo.
            _report.userAgent = "Make | " + DeviceInfo.Manufacturer + " | Model | " + DeviceInfo.Model + " | Device Name | " + DeviceInfo.Name;
            // Login type and mode come from the shared settings, which the submit paths set to
            // "Otp" or "Activation" before this is called.
            _report.loginType = AppConstants.Settings.LoginType;
            _report.loginMethod = AppConstants.Settings.LoginMode;

            var bearerToken = await SecureStorage.GetAsync(AppStrings.BearerToken);
            var loginReport = await App.loginService.LoginActivityReport(_report, bearerToken);
            if (loginReport.StatusCode == System.Net.HttpStatusCode.OK)
            {
                Device.BeginInvokeOnMainThread(() =>
                {                  
                });              
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    /// <summary>
    /// Parses the bundled ApiLanguageJson into the shared MultiLanguage list, then picks the entry
    /// whose CultureName equals Global.userdata.culture ignoring case; for example culture "en-us"
    /// matches CultureName "EN-US". If no entry matches, SelectedCultureTrans becomes null and the
    /// labels keep their current values; if Global.userdata is null, the property access throws and
    /// the catch only logs it.
    /// </summary>
    async void getLanguage()
    {
        try
        {
            AppConstants.ApiUrl.MultiLanguage = JsonConvert.DeserializeObject<List<Models.Language>>(AppConstants.ApiUrl.ApiLanguageJson);
            var vms = AppConstants.ApiUrl.MultiLanguage;

            if (!string.IsNullOrEmpty(Global.userdata.culture))
            {
                AppConstants.ApiUrl.SelectedCultureTrans = vms.ToList().Where(x => x.CultureName.ToLower() == Global.userdata.culture.ToLower()).FirstOrDefault();
                if (AppConstants.ApiUrl.SelectedCultureTrans != null)
                {
                    BtnReSendOTP = AppConstants.ApiUrl.SelectedCultureTrans.BtnReSendOTPTrans;

                    infoText_2 = AppConstants.ApiUrl.SelectedCultureTrans.infoText_2Trans;
                    infoText_1 = AppConstants.ApiUrl.SelectedCultureTrans.infoText_1Trans;

                    headerText_2 = AppConstants.ApiUrl.SelectedCultureTrans.headerText_2Trans;
                    headerText_1 = AppConstants.ApiUrl.SelectedCultureTrans.headerText_1Trans;
                }
            }     
            else
            {
                Console.WriteLine("failed language");
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    /// <summary>
    /// Task.Run moves to the thread pool only to post the real work back to the main thread, so the
    /// method returns Observable.Return at once and the outer catch sees only failures in starting
    /// the task, not network errors.
    /// </summary>
    private IObservable<Unit> ExecuteReSendOTPCommand()
    {
        try
        {
            Task task = Task.Run(async () =>
            {
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        // Connectivity is checked first so no request is sent offline; the user
                        // gets a toast and the boxes are left as they are.
                        if (!NetworkConnector.CheckInternetConnectivity())
                        {
                            DependencyService.Get<IToast>().ShowToastMsg("Please check the internet connectivity and try again!");
                            return;
                        }

                        {

                            // A new code is requested only while OTP login or OTP activation is
                            // flagged; with both flags false nothing happens and no toast is
                            // shown.
                            if (AppConstants.Settings.IsOTPLogin || AppConstants.Settings.IsOTPActivate)
                            {
                                // Chained assignment runs right to left, clearing all six boxes
                                // through their setters so the view empties, and old digits cannot
                                // mix with the new code.
                                Step1 =Step2 = Step3 = Step4 = Step5 = Step6 =string.Empty;

                                var Reponse = await App.loginService.SendOTPAsync();

                                OTPResponse otpResult = JsonConvert.DeserializeObject<OTPResponse>(Reponse.Content
                                    .ToString());
                                // Only an OK status stores the reference ID; any other status just
                                // shows the failure toast and leaves the stored IDs unchanged.
                                if (Reponse.StatusCode.Equals(HttpStatusCode.OK))
                                {
                                    // The activation flow and the login flow keep separate
                                    // reference IDs; LoginMode "Activation" writes ActivateRefID,
                                    // and any other mode, such as "Otp", writes ReferenceID.
                                    if (AppConstants.Settings.LoginMode == "Activation")
                                    {
                                        AppConstants.Settings.ActivateRefID = otpResult.ReferenceID;
                                    }
                                    else
                                    {
                                        AppConstants.Settings.ReferenceID = otpResult.ReferenceID;
                                    }

                                    DependencyService.Get<IToast>().ShowToastMsg("Resend OTP is success!");
                                }
                                else
                                {
                                    DependencyService.Get<IToast>().ShowToastMsg("Resend OTP failed!");
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                });
            });
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }

        return Observable.Return(Unit.Default);
    }

    /// <summary>
    /// The code is joined before posting to the main thread, so it reflects the boxes at the moment
    /// the command ran. This variant shows a loading dialog and, on success, only updates stored
    /// state and the globals without changing pages.
    /// </summary>
    private IObservable<Unit> ExecuteSubmitCommand()
    {
        var otp = step1 + step2 + step3 + step4 + step5 + step6;

        MainThread.BeginInvokeOnMainThread(async () =>
        {
            try
            {
                // The finally block hides this dialog on every exit, including the early return
                // below when there is no connectivity.
                UserDialogs.Instance.ShowLoading("loading");

                if (!NetworkConnector.CheckInternetConnectivity())
                {
                    DependencyService.Get<IToast>()
                        .ShowToastMsg("Please check the internet connectivity and try again!");
                    return;
                }

                //Validate Entry
                if (otp.Length == 6)
                {
                    // The branch depends on the string stored under IsUserActivation being exactly
                    // "true"; a missing key or any other value takes the OTP login branch.
                    var isUserActivation = await SecureStorage.GetAsync(AppStrings.IsUserActivation);
                    if (!string.IsNullOrEmpty(isUserActivation) && isUserActivation == "true")
                    {
                        // LoginMode is set before the call so later resends and login reports see
                        // the activation mode.
                        AppConstants.Settings.LoginMode = "Activation";
                        var Activationreponse = await App.activationService.ValidateUserActivationOTP(
                            AppConstants.Settings.CurrentUserName, otp);
                        if (Activationreponse != null)
                        {
                            if (Activationreponse.StatusCode.Equals(HttpStatusCode.OK))
                            {
                                // On OK the body is read as actOtpResponse, and the returned
                                // user's id, email, names and mobile number are copied into the
                                // shared globals for later pages.
                                fillActCode = JsonConvert.DeserializeObject<actOtpResponse>(Activationreponse.Content);
                                otp = fillActCode.ActivationCode;
                                Global.userdata.id = fillActCode.user.id;
                                Global.UserInfo.Email = fillActCode.user.Email;
                                Global.UserInfo.userName = fillActCode.user.userName;
                                Global.UserInfo.FirstName = fillActCode.user.FirstName;
                                Global.UserInfo.LastName = fillActCode.user.LastName;
                                Global.UserInfo.MobileNumber = fillActCode.user.MobileNumber;
                            }
                            else if (Activationreponse.StatusCode.Equals(HttpStatusCode.BadRequest))
                            {
                                // For BadRequest, ModelState is checked in a fixed priority
                                // (invalid OTP, expired OTP, activation invalid, activation
                                // already active), and the first message of the first non-null
                                // list is shown; if none is set, the top-level Message is shown.
                                ValidateErrorResponse badRequestResult;
                                badRequestResult = JsonConvert.DeserializeObject<ValidateErrorResponse>(
                                    Activationreponse.Content);
                                try
                                {
                                    if (badRequestResult.ModelState.AccountInvalidOTP != null)
                                    {
                                        DependencyService.Get<IToast>()
                                            .ShowToastMsg(badRequestResult.ModelState.AccountInvalidOTP[0]);
                                    }
                                    else if (badRequestResult.ModelState.otpExpired != null)
                                    {
                                        DependencyService.Get<IToast>()
                                            .ShowToastMsg(badRequestResult.ModelState.otpExpired[0]);
                                    }
                                    else if (badRequestResult.ModelState.ParticipantActivationActivationInvalid !=
                                             null)
                                    {
                                        DependencyService.Get<IToast>()
                                            .ShowToastMsg(badRequestResult.ModelState
                                                .ParticipantActivationActivationInvalid[0]);
                                    }
                                    else if (badRequestResult.ModelState.ParticipantActivationActivationActive !=
                                             null)
                                    {
                                        DependencyService.Get<IToast>()
                                            .ShowToastMsg(badRequestResult.ModelState
                                                .ParticipantActivationActivationActive[0]);
                                    }
                                    else
                                    {
                                        DependencyService.Get<IToast>()
                                            .ShowToastMsg(badRequestResult.Message);
                                    }
                                }
                                catch (JsonException ex)
                                {
                                    DependencyService.Get<IToast>()
                                        .ShowToastMsg("Request failed -- " + ex);
                                }
                            }
                            else
                            {
                                // Concatenating the enum yields its name, so any status other than
                                // OK or BadRequest shows "Request failed -- BadRequest".
                                DependencyService.Get<IToast>()
                                    .ShowToastMsg("Request failed -- " + HttpStatusCode.BadRequest);
                            }
                        }
                        else
                        {
                            DependencyService.Get<IToast>()
                                .ShowToastMsg("Request failed -- " + HttpStatusCode.BadRequest);
                        }
                    }
                    else
                    {
                        // Marks the session as OTP login before authenticating with the current
                        // user name and the typed code.
                        AppConstants.Settings.IsOTPLogin = true;
                        AppConstants.Settings.LoginMode = "Otp";
                        var Reponse = await App.loginService.AuthenticateAsync(
                            AppConstants.Settings.CurrentUserName, otp);
                        if (Reponse.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            // On OK the access token is saved under BearerToken, the full response
                            // under TokenResponse and in AppConstants.bearerToken for later calls,
                            // then IsLoggedIn is set to "true".
                            var token = JsonConvert.DeserializeObject<BearerTokenResponse>(Reponse.Content);
                            await SecureStorage.SetAsync(AppStrings.BearerToken, token.AccessToken);
                            await SecureStorage.SetAsync(AppStrings.TokenResponse, Reponse.Content);

                            AppConstants.bearerToken = token.AccessToken;
                            await SecureStorage.SetAsync(AppStrings.IsLoggedIn, "true");

                            var isFirstLoggedIn =
                                await SecureStorage.GetAsync(AppStrings.IsFirstLoggedIn);
                            // IsFirstLoggedIn is written only when no value exists, so an existing
                            // stored value is kept on later logins.
                            if (string.IsNullOrEmpty(isFirstLoggedIn))
                            {
                                await SecureStorage.SetAsync(AppStrings.IsFirstLoggedIn, "true");
                            }

                            // SendLoginReport is async void, so this await ends when it reaches
                            // its first await, not when the report has been sent; report failures
                            // never reach this method.
                            await Task.Run(() =>
                            {
                                SendLoginReport();
                            });

                            token = null;
                        }
                        else
                        {
                            // Any non-OK body is read as BadRequestResponse and its
                            // ErrorDescription is shown, whether the status is BadRequest or not.
                            var badRequestResult =
                                JsonConvert.DeserializeObject<BadRequestResponse>(Reponse.Content);
                            if (Reponse.StatusCode == System.Net.HttpStatusCode.BadRequest)
                            {
                                DependencyService.Get<IToast>()
                                    .ShowToastMsg(badRequestResult.ErrorDescription);
                            }
                            else
                            {
                                DependencyService.Get<IToast>()
                                    .ShowToastMsg(badRequestResult.ErrorDescription);
                            }
                        }

                        Reponse = null;
                    }
                }
                else
                {
                    DependencyService.Get<IToast>().ShowToastMsg("Please enter all the fields");
                }
            }
            catch (Exception er)
            {
                // Exceptions from any step above are only logged by message; the user sees no
                // toast for them.
                Console.WriteLine(er.Message);
                UserDialogs.Instance.HideLoading();
            }
            finally
            {
                UserDialogs.Instance.HideLoading();
            }
        });

        return Observable.Return(Unit.Default);
    }

    /// <summary>
    /// Public entry point running the same submit flow without a loading dialog. After a successful
    /// activation it also pushes the activation page, and after a successful login it also stores
    /// IsLoggedIn in Preferences, loads the profile and replaces the main page with the home page.
    /// </summary>
    public async void SubmitCommand()
    {
        try
        {
            var otp = step1 + step2 + step3 + step4 + step5 + step6;

            MainThread.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    if (!NetworkConnector.CheckInternetConnectivity())
                    {
                        DependencyService.Get<IToast>()
                            .ShowToastMsg("Please check the internet connectivity and try again!");
                        return;
                    }

                    //Validate Entry
                    if (otp.Length == 6)
                    {
                        var isUserActivation = await SecureStorage.GetAsync(AppStrings.IsUserActivation);
                        if (!string.IsNullOrEmpty(isUserActivation) && isUserActivation == "true")
                        {
                            AppConstants.Settings.LoginMode = "Activation";
                            var Activationreponse = await App.activationService.ValidateUserActivationOTP(
                                AppConstants.Settings.CurrentUserName, otp);
                            if (Activationreponse != null)
                            {
                                if (Activationreponse.StatusCode.Equals(HttpStatusCode.OK))
                                {
                                    fillActCode =
                                        JsonConvert.DeserializeObject<actOtpResponse>(Activationreponse.Content);
                                    otp = fillActCode.ActivationCode;
                                    Global.userdata.id = fillActCode.user.id;
                                    Global.UserInfo.Email = fillActCode.user.Email;
                                    Global.UserInfo.userName = fillActCode.user.userName;
                                    Global.UserInfo.FirstName = fillActCode.user.FirstName;
                                    Global.UserInfo.LastName = fillActCode.user.LastName;
                                    Global.UserInfo.MobileNumber = fillActCode.user.MobileNumber;

                                    // The activation code returned by the server, not the typed
                                    // OTP, is passed to AccountActivationPage, which is pushed
                                    // onto the current navigation stack so back returns here.
                                    await Application.Current.MainPage.Navigation.PushAsync(
                                        new AccountActivationPage(fillActCode.ActivationCode));
                                }
                                else if (Activationreponse.StatusCode.Equals(HttpStatusCode.BadRequest))
                                {
                                    ValidateErrorResponse badRequestResult;
                                    badRequestResult = JsonConvert.DeserializeObject<ValidateErrorResponse>(
                                        Activationreponse.Content);
                                    try
                                    {
                                        if (badRequestResult.ModelState.AccountInvalidOTP !=
                                            null)
                                        {
                                            DependencyService.Get<IToast>()
                                                .ShowToastMsg(badRequestResult.ModelState
                                                    .AccountInvalidOTP[0]);
                                        }
                                        else if (badRequestResult.ModelState.otpExpired != null)
                                        {
                                            DependencyService.Get<IToast>()
                                                .ShowToastMsg(badRequestResult.ModelState
                                                    .otpExpired[0]);
                                        }
                                        else if (badRequestResult.ModelState
                                                     .ParticipantActivationActivationInvalid !=
                                                 null)
                                        {
                                            DependencyService.Get<IToast>()
                                                .ShowToastMsg(badRequestResult.ModelState
                                                    .ParticipantActivationActivationInvalid[0]);
                                        }
                                        else if (badRequestResult.ModelState
                                                     .ParticipantActivationActivationActive !=
                                                 null)
                                        {
                                            DependencyService.Get<IToast>()
                                                .ShowToastMsg(badRequestResult.ModelState
                                                    .ParticipantActivationActivationActive[0]);
                                        }
                                        else
                                        {
                                            DependencyService.Get<IToast>()
                                                .ShowToastMsg(badRequestResult.Message);
                                        }
                                    }
                                    catch (JsonException ex)
                                    {
                                        DependencyService.Get<IToast>()
                                            .ShowToastMsg("Request failed -- " + ex);
                                    }
                                }
                                else
                                {
                                    DependencyService.Get<IToast>()
                                        .ShowToastMsg(
                                            "Request failed -- " + HttpStatusCode.BadRequest);
                                }
                            }
                            else
                            {
                                DependencyService.Get<IToast>()
                                    .ShowToastMsg("Request failed -- " + HttpStatusCode.BadRequest);
                            }
                        }
                        else
                        {
                            AppConstants.Settings.IsOTPLogin = true;
                            AppConstants.Settings.LoginMode = "Otp";
                            var Reponse = await App.loginService.AuthenticateAsync(
                                AppConstants.Settings.CurrentUserName, otp);
                            if (Reponse.StatusCode == System.Net.HttpStatusCode.OK)
                            {
                                var token =
                                    JsonConvert.DeserializeObject<BearerTokenResponse>(Reponse.Content);
                                await SecureStorage.SetAsync(AppStrings.BearerToken, token.AccessToken);
                                await SecureStorage.SetAsync(AppStrings.TokenResponse, Reponse.Content);

                                AppConstants.bearerToken = token.AccessToken;
                                await SecureStorage.SetAsync(AppStrings.IsLoggedIn, "true");
                                // IsLoggedIn is written to both Preferences and SecureStorage, so
                                // code reading either store sees the signed-in state.
                                Preferences.Set(AppStrings.IsLoggedIn, "true");

                                var isFirstLoggedIn =
                                    await SecureStorage.GetAsync(AppStrings.IsFirstLoggedIn);
                                if (string.IsNullOrEmpty(isFirstLoggedIn))
                                {
                                    await SecureStorage.SetAsync(AppStrings.IsFirstLoggedIn, "true");
                                }

                                await Task.Run(() => { SendLoginReport(); });

                                // The profile is fetched with the token just issued; a non-null
                                // response is stored under UserData in both Preferences and
                                // SecureStorage and replaces Global.userdata, whose culture
                                // getLanguage reads on the next construction.
                                var siteconfig =
                                    await App.loginService.FetchProfileInfoAsync(token.AccessToken);
                                if (siteconfig != null)
                                {
                                    Preferences.Set(AppStrings.UserData, siteconfig.Content);
                                    await SecureStorage.SetAsync(AppStrings.UserData, siteconfig.Content);

                                    Global.userdata = JsonConvert.DeserializeObject<UserData>(
                                        siteconfig.Content);
                                }

                                token = null;
                                siteconfig = null;

                                // Replacing MainPage with a new NavigationPage discards the
                                // current stack, so back navigation cannot return to the OTP page;
                                // ShouldShowIntroBlocks decides what HomePage shows first.
                                Application.Current.MainPage =
                                    new NavigationPage(new HomePage(AppConstants.Settings
                                        .ShouldShowIntroBlocks
                                    ));
                            }
                            else
                            {
                                // The failed-login handling is the same as in
                                // ExecuteSubmitCommand: the body is read as BadRequestResponse and
                                // its ErrorDescription is shown.
                                BadRequestResponse badRequestResult;
                                badRequestResult = JsonConvert.DeserializeObject<BadRequestResponse>(
                                    Reponse.Content);
                                if (Reponse.StatusCode == System.Net.HttpStatusCode.BadRequest)
                                {
                                    DependencyService.Get<IToast>()
                                        .ShowToastMsg(badRequestResult.ErrorDescription);
                                }
                                else
                                {
                                    DependencyService.Get<IToast>()
                                        .ShowToastMsg(badRequestResult.ErrorDescription);
                                }
                            }

                            Reponse = null;
                        }
                    }
                    else
                    {
                        DependencyService.Get<IToast>().ShowToastMsg("Please enter all the fields");
                    }
                }
                catch (Exception er)
                {
                    Console.WriteLine(er.Message);
                }
            });
        }
        catch (Exception ex)
        {
            // Catches only failures in joining the code or posting the work; errors inside the
            // posted lambda are handled by its own catch.
            Console.WriteLine(ex);
        }
    }
}
