/*
 * Organisation-code login page that binds its controls to a LoginOrgCodePageViewModel and, each
 * time it appears, may attempt a fingerprint sign-in. OnAppearing calls
 * CheckFingerPrintAvailability, which works on a background task: it reads the stored org code and
 * cached instance info, asks the server whether fingerprint login is enabled, and compares a
 * stored fingerprint username with the device username. When every check passes,
 * AuthenticateBioMetric shows the prompt on the main thread and builds an encrypted device token.
 * PerformFPAuthentication sends that token, stores the returned bearer token and calls GetUserData
 * to load the profile. Failures push LoginPage(false), show a toast, or both, and state is shared
 * through Preferences, SecureStorage and static fields on AppConstants and Models.Global.
 */
using ReactiveUI;
using ReactiveUI.Maui;
using ALNERIO.Achievo.ViewModels;

using System.Net;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using ALNERIO.Achievo.Models;
using System;
using System.Globalization;
using System.Reactive.Disposables;
using ALNERIO.Achievo.Util;
using ALNERIO.Achievo.Constants;
using Application = Microsoft.Maui.Controls.Application;
using ALNERIO.Achievo.DependencyServices;
using Microsoft.Maui.ApplicationModel;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;

namespace ALNERIO.Achievo.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class LoginPageOrgCodeContentPage : ReactiveContentPage<LoginOrgCodePageViewModel>
{
	/// <summary>
	/// Set from the SecureStorage flag inside a background task and cleared in each login-type
	/// branch; CheckFingerPrintAvailability reads it right after starting that task without waiting
	/// for it.
	/// </summary>
	bool IsFirstTimeLogin;
	public LoginPageOrgCodeContentPage()
	{
		InitializeComponent();
        // The view model is created before WhenActivated so the bindings below have a source when
        // the page activates.
        ViewModel = new LoginOrgCodePageViewModel();
        // Bindings are registered on each activation and disposed through the CompositeDisposable
        // on deactivation.
        this.WhenActivated(disposable =>
        {
            // An exception while creating a binding is caught and discarded, and any bindings
            // after it in this block are then not set up.
            try
            {
                this.Bind(ViewModel, x => x.OrganisaitonCodeText, x => x.OrganisaitonCodeText.Text).DisposeWith(disposable);
                this.Bind(ViewModel, x => x.btnOrgSubmit, x => x.btnOrgSubmit.Text).DisposeWith(disposable);
                this.Bind(ViewModel, x => x.OrgCodeText, x => x.TheOrgCodeEntry.Text).DisposeWith(disposable);
                // OrgCodeText is already bound both ways just above; this adds a second binding
                // from the view model to the same entry.
                this.OneWayBind(ViewModel, x => x.OrgCodeText, x => x.TheOrgCodeEntry.Text).DisposeWith(disposable);
                // IsLoading drives both the visibility and the spinning of the button's activity
                // indicator.
                this.OneWayBind(ViewModel, x => x.IsLoading, x => x.btnindicator.IsVisible).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.IsLoading, x => x.btnindicator.IsRunning).DisposeWith(disposable);
                this.Bind(ViewModel, x => x.IsLoaderVisible, x => x.loaderView.IsVisible).DisposeWith(disposable);
                this.Bind(ViewModel, x => x.IsContentVisible, x => x.ContentBlk.IsVisible).DisposeWith(disposable);

                // The submit button runs the view model's TheOrgCodeCommand.
                this.OneWayBind(ViewModel, x => x.TheOrgCodeCommand, x => x.btnOrgSubmit.Command).DisposeWith(disposable);
            }
            catch(Exception ex)
            {

            }
        });
    }
    /// <summary>
    /// Recomputed on every access; the fallback argument is evaluated before Preferences.Get, so
    /// Models.Global.userdata must be non-null whenever this is read.
    /// </summary>
    string DeviceUsername => Preferences.Get(AppConstants.Settings.Username, Models.Global.userdata.username);
    /// <summary>
    /// Set true only for an OK settings response with enableFingerprintLogin, set false for a
    /// non-OK response, and otherwise keeps its previous value.
    /// </summary>
    bool isServerFPEnabled { get; set; }
    public void CheckFingerPrintAvailability()
    {
        // Username saved for fingerprint login, empty when none; this value is what
        // AuthenticateBioMetric receives in all three login-type branches.
        string username = Preferences.Get(AppStrings.UserNameForFP, ""); 
        // Local fingerprint opt-in; a missing preference counts as allowed.
        bool isLocallyFalse = Preferences.Get(AppStrings.IsFPAllowed, true);
        try
        {
            // Not awaited, so the IsFirstTimeLogin check below may still see the earlier value.
            // Convert.ToBoolean accepts "true" or "false" in any case and throws FormatException
            // otherwise, which stays inside the task.
            Task.Run(async () =>
            {
                string isfirstLoggedin = await SecureStorage.GetAsync(AppStrings.IsFirstLoggedIn);
                if (!string.IsNullOrEmpty(isfirstLoggedin))
                {
                    IsFirstTimeLogin = Convert.ToBoolean(isfirstLoggedin);
                }
            });
            
            // When set, the stored flag is overwritten with "false", so the next read at the start
            // of this method finds false.
            if (IsFirstTimeLogin)
            {
                try
                {
                    // Also not awaited; the catch below only sees exceptions raised while starting
                    // the task, not ones from SetAsync.
                    Task.Run(async () =>
                    {
                        await SecureStorage.SetAsync(AppStrings.IsFirstLoggedIn, "false");
                    });
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            }
            try
            {
                // The whole fingerprint decision runs on a thread-pool task and goes on only if
                // cached instance info exists under "InstanceInfoFor" plus the stored org code.
                Task.Run(async () =>
                {
                    string orgcode = await SecureStorage.GetAsync(AppStrings.Appcode);
                    var getInstanceData = Preferences.Get("InstanceInfoFor" + orgcode, "");
                    if (!string.IsNullOrEmpty(getInstanceData))
                    {
                        // The server's app settings decide whether fingerprint login is offered at
                        // all.
                        var response = await App.activationService.GetAppSettings();
                        if (response.StatusCode.Equals(System.Net.HttpStatusCode.OK))
                        {
                            var settings = response.Content;
                            // The settings body is parsed as LanguageResponse, and only
                            // enableFingerprintLogin is read from it.
                            var jobj = JsonConvert.DeserializeObject<LanguageResponse>(settings);
                            if (jobj != null)
                            {
                                if (jobj.enableFingerprintLogin)
                                {
                                    isServerFPEnabled = true;
                                }
                            }
                        }
                        else
                        {
                            isServerFPEnabled = false;
                        }
                        // Each login type checks a different stored name against DeviceUsername,
                        // ignoring case through ToLower: email uses UserNameForFPMail, username
                        // uses UserNameForFP, mobile uses UserNameForFPMobile. For example, a
                        // stored "JSmith" matches a device name of "jsmith".
                        if (AppConstants.Settings.LoginType == "email")
                        {
                            IsFirstTimeLogin = false;
                            string usernameFPEmail = Preferences.Get(AppStrings.UserNameForFPMail, "");
                            if (isServerFPEnabled)
                            {
                                if (!string.IsNullOrEmpty(DeviceUsername) && !string.IsNullOrEmpty(usernameFPEmail) && usernameFPEmail.ToLower() == DeviceUsername.ToLower())
                                {
                                    if (isLocallyFalse == true)
                                    {
                                        IsFirstTimeLogin = false;
                                        // The UserNameForFP value is passed here, not the email
                                        // name compared above; the mobile branch does the same.
                                        AuthenticateBioMetric(username);
                                    }
                                }
                            }
                        }
                        else if (AppConstants.Settings.LoginType == "username")
                        {
                            IsFirstTimeLogin = false;
                            if (isServerFPEnabled)
                            {

                                if (!string.IsNullOrEmpty(DeviceUsername) && !string.IsNullOrEmpty(username) && username.ToLower() == DeviceUsername.ToLower())
                                {
                                    if (isLocallyFalse == true)
                                    {
                                        AuthenticateBioMetric(username);
                                    }
                                }
                            }
                        }
                        else if (AppConstants.Settings.LoginType == "mobile")
                        {
                            IsFirstTimeLogin = false;
                            string usernameFPMobile = Preferences.Get(AppStrings.UserNameForFPMobile, "");
                            if (isServerFPEnabled)
                            {
                                if (!string.IsNullOrEmpty(DeviceUsername) && !string.IsNullOrEmpty(usernameFPMobile) && usernameFPMobile.ToLower() == DeviceUsername.ToLower())
                                {
                                    if (isLocallyFalse == true)
                                    {
                                        AuthenticateBioMetric(username);
                                    }
                                }
                            }
                        }

                    }
                });
            }
            catch (Exception ex)
            {
                // Only covers starting the task; exceptions inside it are not caught here.
                Console.WriteLine(ex);
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }
    /// <summary>
    /// All work is marshalled to the main thread because the fingerprint dialog and page navigation
    /// are UI operations. The prompt is shown only when the sensor is usable and the local opt-in
    /// is on; otherwise the password login page is pushed.
    /// </summary>
    private void AuthenticateBioMetric(string username)
    {
        {
            try
            {
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    var isFpAvailable = await CrossFingerprint.Current.GetAvailabilityAsync();
                    bool isFPSavedLocally = Preferences.Get(AppStrings.IsFPAllowed, true);
                    // The sensor counts as usable unless availability is one of these four states,
                    // so any other state, including unlisted ones, passes.
                    bool isFpUsable = !(isFpAvailable == FingerprintAvailability.NoPermission || isFpAvailable == FingerprintAvailability.NoSensor || isFpAvailable == FingerprintAvailability.NoFingerprint || isFpAvailable == FingerprintAvailability.NoFallback);
                    if (isFpUsable && isFPSavedLocally == true)
                    {
                        // Records that the sensor and storage checks passed.
                        Preferences.Set(AppStrings.FPSensorNdStorageAvailable, true);
                        var request = new AuthenticationRequestConfiguration(title: "Verify your identity", reason: "Confirm you fingerprint so that we can verify it's you");
                        var result = await CrossFingerprint.Current.AuthenticateAsync(request);
                        if (result.Authenticated)
                        { 
                            // IsLoggedIn is set to "True" before the server confirms;
                            // PerformFPAuthentication sets it back to "false" on a failed
                            // response.
                            Preferences.Set(AppStrings.IsLoggedIn, "True");
                            // The token is the stored fingerprint user ID followed by platform,
                            // manufacturer and device name; hyphens are stripped from this input
                            // and again from the encrypted output.
                            string tempToken = Preferences.Get(AppStrings.UserIDForFP, "") + DeviceInfo.Platform.ToString() + DeviceInfo.Manufacturer + DeviceInfo.Name;
                            var encryptedtoken = AESEncryptionLayer.EncryptStringUsingAES(tempToken.Replace("-", ""));
                            encryptedtoken = encryptedtoken.Replace("-", ""); 
                            await PerformFPAuthentication(username, encryptedtoken);
                        }
                        else
                        {
                            // Only a "Cancel" error message returns the user to the password login
                            // page; any other failed attempt leaves the user on this page with no
                            // message.
                            if(result.ErrorMessage == "Cancel")
                            {
                                try
                                {
                                    await Application.Current.MainPage.Navigation.PushAsync(new LoginPage(false));
                                }
                                catch (Exception ex)
                                {
                                }
                            }
                        }
                    }
                    else
                    {
                         // With no usable sensor or the local opt-in off, the app goes straight to
                         // the password login page.
                         await Application.Current.MainPage.Navigation.PushAsync(new LoginPage(false));
                    }
                });

            }
            catch (Exception ex)
            {

            }
        }
    }
    /// <summary>
    /// On OK it stores the bearer token in SecureStorage, Preferences and AppConstants, records the
    /// UTC login time and loads the profile. On another status it pushes the login page and shows a
    /// toast chosen from the error; a null response gets the generic error.
    /// </summary>
    public async Task PerformFPAuthentication(string username, string fpToken)
    {
        var response = await App.loginService.AuthenticateusingFp(username, fpToken);
        if (response != null)
        {
            if (response.StatusCode.Equals(System.Net.HttpStatusCode.OK))
            {
                try
                {
                    var accessto = JsonConvert.DeserializeObject<BearerTokenResponse>(response.Content);
                    // A JsonException while parsing is swallowed, and GetUserData is then skipped.
                    await SecureStorage.SetAsync(AppStrings.BearerToken, accessto.AccessToken);
                    await SecureStorage.SetAsync(AppStrings.TokenResponse, response.Content);
                    Preferences.Set(AppStrings.FPLoggedInToken, accessto.AccessToken);
                    var dateTime = DateTime.UtcNow;
                    // The invariant culture keeps this timestamp format independent of
                    // CurrentUICulture, which GetUserData may change right after.
                    Preferences.Set(AppStrings.FPLoggedInTime, dateTime.ToString(AppConstants.DateConstants.ShortDateTimeFormat, CultureInfo.@InvariantCulture));
                    AppConstants.bearerToken = accessto.AccessToken;
                    // Static flag marking a recent fingerprint login for code elsewhere.
                    AppConstants.isFPLoginRecent = true;
                    await GetUserData();
                }
                catch (JsonException ex)
                {

                }
            }
            else
            {
                // Navigation happens before the toast, so the message shows over the login page.
                await Application.Current.MainPage.Navigation.PushAsync(new LoginPage(false));
                Preferences.Set(AppStrings.IsLoggedIn, "false");
                if (response.StatusCode.Equals(System.Net.HttpStatusCode.BadRequest))
                {
                    Preferences.Set(AppStrings.IsLoggedIn, "false");
                    // The default instance keeps badRequest non-null if deserialization throws;
                    // DeserializeObject can still return null, for example on an empty body, hence
                    // the check below.
                    BadRequestResponse badRequest = new BadRequestResponse();
                    try
                    {
                        badRequest = JsonConvert.DeserializeObject<BadRequestResponse>(response.Content);
                    }
                    catch (Exception ex)
                    {

                    }
                    if (badRequest != null && badRequest.Error != null)
                    {
                        // Most errors show the server's ErrorDescription; lockout and invalid
                        // credentials use fixed texts, and unknown codes get a generic prompt.
                        if (badRequest.Error.Equals(AuthError.OTPInvalid))
                        {
                            DependencyService.Get<IToast>().ShowToastMsg(badRequest.ErrorDescription);
                        }
                        else if (badRequest.Error.Equals(AuthError.InvalidFP))
                        {
                            DependencyService.Get<IToast>().ShowToastMsg(badRequest.ErrorDescription);
                        }
                        else if(badRequest.Error.Equals(AuthError.AccountLockedOut))
                        {
                            DependencyService.Get<IToast>().ShowToastMsg("This account is currently disabled. Please contact the Helpdesk at 1800 XXX XXXX");
                        }
                        else if (badRequest.Error.Equals(AuthError.InvalidUserNameOrPassword))
                        {
                            DependencyService.Get<IToast>().ShowToastMsg("Login Failed: Please enter the valid credentials");
                        }
                        else if (badRequest.Error.Equals(AuthError.AccountDisabled))
                        {
                            DependencyService.Get<IToast>().ShowToastMsg(badRequest.ErrorDescription);
                        }
                        else if (badRequest.Error.Equals(AuthError.PasswordExpired))
                        {
                            DependencyService.Get<IToast>().ShowToastMsg(badRequest.ErrorDescription);
                            // Only the password-expired case also stores the username in
                            // preferences.
                            Preferences.Set(AppStrings.UserName, username);
                        }
                        else if (badRequest.Error.Equals(AuthError.AccountNotActivated))
                        {
                            DependencyService.Get<IToast>().ShowToastMsg(badRequest.ErrorDescription);
                        }
                        else
                        {
                            DependencyService.Get<IToast>().ShowToastMsg("Please enter the valid credentials");
                        }
                    }
                    else
                    {
                        DependencyService.Get<IToast>().ShowToastMsg("Please enter the valid credentials");
                    }
                }
                else
                {
                    // Any status other than OK or BadRequest gets the generic retry message.
                    DependencyService.Get<IToast>().ShowToastMsg("Sorry, there was a problem. Please try again later.");
                }
            }
        }
        else
        {
            Preferences.Set(AppStrings.IsLoggedIn, "false");
            await Application.Current.MainPage.Navigation.PushAsync(new LoginPage(false));
            DependencyService.Get<IToast>().ShowToastMsg("Sorry, there was a problem. Please try again later.");
        }
    }
    /// <summary>
    /// Uses the bearer token stored by PerformFPAuthentication. Only an OK response is handled: the
    /// raw JSON goes into both Preferences and SecureStorage, the global user data is replaced and
    /// its culture applied. Non-admins are then saved as logged in, while admins only see a toast.
    /// </summary>
    public async Task GetUserData()
    {
        var response = await App.loginService.FetchProfileInfoAsync(AppConstants.bearerToken);
        if (response != null && response.StatusCode == HttpStatusCode.OK)
        {
            Preferences.Set(AppStrings.UserData, response.Content);
            await SecureStorage.SetAsync(AppStrings.UserData, response.Content);
            Models.Global.userdata = JsonConvert.DeserializeObject<UserData>(response.Content);
            if (!string.IsNullOrEmpty(Models.Global.userdata.culture))
            {
                // new CultureInfo throws CultureNotFoundException for a name it does not
                // recognise.
                CultureInfo.CurrentUICulture = new CultureInfo(Models.Global.userdata.culture);
            }
            if (!Models.Global.userdata.isAdmin)
            {
                // async void and not awaited, so GetUserData returns before the org code is
                // copied.
                SaveUserInfoAsync();
            }
            else
            {
                // The toast is marshalled to the main thread because GetUserData can run on a
                // background thread.
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    DependencyService.Get<IToast>().ShowToastMsg("Admin users must login via the web site");
                });
            }
        }
    }
    /// <summary>
    /// Marks the user as logged in, stores the username, then copies the org code from
    /// SecureStorage into Preferences. Being async void, exceptions after the await are not seen by
    /// the caller.
    /// </summary>
    private async void SaveUserInfoAsync()
    {
        Preferences.Set(AppStrings.IsLoggedIn, "True");
        try
        {
            Preferences.Set(AppConstants.Settings.Username, Models.Global.userdata.username);
        }
        catch (Exception ex)
        {
            Preferences.Set(AppConstants.Settings.Username, Models.Global.userdata.username);
        }
        string orgcode = await SecureStorage.GetAsync(AppStrings.Appcode);
        Preferences.Set(AppConstants.Settings.Orgcode, orgcode);
    }
    protected override void OnAppearing()
    {

        base.OnAppearing();
        // Runs every time the page appears, so the fingerprint check and prompt can repeat when
        // the user navigates back to this page.
        CheckFingerPrintAvailability();
    }
}
