/*
 * Drives the login screen and its fingerprint sign-in. The constructor binds the page's labels,
 * inputs, loaders and buttons to a LoginPageViewModel through ReactiveUI for as long as the page
 * is active. Each time the page appears, it reads a cached "Logout" flag and, unless that flag is
 * true, starts the fingerprint path. CheckFingerPrintAvailability asks the server whether
 * fingerprint login is enabled and matches the stored identity for the current login type.
 * AuthenticateBioMetric prompts the sensor, and PerformFPAuthentication trades an encrypted device
 * token for a bearer token before GetUserData and SaveUserInfoAsync store the profile. State moves
 * between steps through Preferences, SecureStorage and static AppConstants and Global fields.
 */
using Akavache;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.DependencyServices;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.Util;
using ALNERIO.Achievo.Views;
using HtmlAgilityPack;
using Maui.DataGrid;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Storage;
using ReactiveUI;
using ReactiveUI.Maui;
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using static Microsoft.Maui.ApplicationModel.Permissions;

namespace ALNERIO.Achievo.Views;

public partial class LoginPage : ReactiveContentPage<ViewModels.LoginPageViewModel>
{
    #region Events
    public bool biometricCancelledFlag;


    /// <summary>
    /// Loaded from the IsFirstLoggedIn entry in secure storage by CheckFingerPrintAvailability, and
    /// reset to false inside each login-type branch there.
    /// </summary>
    private bool IsFirstTimeLogin = false;
    /// <summary>
    /// Writes "login" into the shared LoginMode setting and creates a fresh view model. All control
    /// bindings wait until activation.
    /// </summary>
    public LoginPage(bool biometricCancelled = false)
    {
        InitializeComponent();
        AppConstants.Settings.LoginMode = "login";
        ViewModel = new ViewModels.LoginPageViewModel();
   
        // Each binding is added to the activation disposable. Leaving the page disposes all of
        // them, and showing it again creates them anew.
        this.WhenActivated(disposable =>
        {
            this.Bind(ViewModel, x => x.btnSubmit, x => x.btnSubmit.Text).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.EnrollText, x => x.EnrollText.Text).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.btnSelfRegister, x => x.btnSelfRegister.Text).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.PasswordTextTrans, x => x.PasswordText.Text).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.btnOTP, x => x.btnOTP.Text).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.UserNameText, x => x.UserNameText.Text).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.BtnActivate, x => x.BtnActivate.Text).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.ResetHereText, x => x.ResetHereText.Text).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.ForgotPasswordText, x => x.ForgotPasswordText.Text).DisposeWith(disposable);
            // Both EmailText and UsernameText are two-way bound to txtUserName.Text, so the one
            // entry feeds both view-model properties.
            this.Bind(ViewModel, x => x.EmailText, x => x.txtUserName.Text).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.PasswordText, x => x.untxtPassword.Text).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.UsernameText, x => x.txtUserName.Text).DisposeWith(disposable);
            // IsLoading both shows and spins the activity indicator, so a single flag drives the
            // busy state.
            this.OneWayBind(ViewModel, x => x.IsLoading, x => x.btnindicator.IsVisible).DisposeWith(disposable);
            this.OneWayBind(ViewModel, x => x.IsLoading, x => x.btnindicator.IsRunning).DisposeWith(disposable);
            this.OneWayBind(ViewModel, x => x.TheProgramLogo, y => y.TheLogo.Source).DisposeWith(disposable);
            // ShowPassword maps directly to IsPassword: true masks the entry text and false
            // reveals it.
            this.Bind(ViewModel, x=>x.ShowPassword,y=>y.untxtPassword.IsPassword).DisposeWith(disposable);
            this.OneWayBind(ViewModel, x => x.ShowPassword, y => y.untxtPassword.IsPassword).DisposeWith(disposable);
            // Commands flow one way from the view model to the controls. The page itself never
            // replaces them.
            this.OneWayBind(ViewModel, x => x.TheForgotPasswordCommand, y => y.BtnForgotPasswordUN.Command).DisposeWith(disposable);
            this.OneWayBind(ViewModel, x => x.TheShowPasswordCommand, y => y.PasswordIconUserIDTapGestureRecognizer_Tapped.Command).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.PasswordVisiblitySource, y => y.PwdSource.Source).DisposeWith(disposable);
            // The loader and the main content block each have their own visibility flag, so the
            // view model decides whether they switch together.
            this.Bind(ViewModel, x=>x.IsLoaderVisible, y=>y.loaderView.IsVisible).DisposeWith(disposable);
            this.Bind(ViewModel, x=>x.IsContentVisible, y=>y.ContentBlk.IsVisible).DisposeWith(disposable);
            this.OneWayBind(ViewModel, x => x.TheSubmitCommand, y => y.btnSubmit.Command).DisposeWith(disposable);
            this.OneWayBind(ViewModel, x => x.RegisterUserCommand, y => y.btnSelfRegister.Command).DisposeWith(disposable);
            this.OneWayBind(ViewModel, x => x.ActivateAccountCommand, y => y.BtnActivate.Command).DisposeWith(disposable);
            this.OneWayBind(ViewModel, x => x.theBtnOTPCommand, y => y.btnOTP.Command).DisposeWith(disposable);
            this.OneWayBind(ViewModel, x => x.TheTermsAndConditionsTapped, y => y.TermsAndConditionsTapped.Command).DisposeWith(disposable);
            this.OneWayBind(ViewModel, x => x.ThePrivacyPolicyTapped, y => y.PrivacyPolicyTapped.Command).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.ActivationCodeText, y => y.ActivationCodeText.Text).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.PrivacyPolicyText, y => y.PrivacyPolicyText.Text).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.TermsofUseText, y => y.TermsofUseText.Text).DisposeWith(disposable);
        });
    }
    #endregion

    /// <summary>
    /// Set only by the app-settings call in CheckFingerPrintAvailability. An OK response with
    /// fingerprint login disabled leaves the previous value in place.
    /// </summary>
    private bool isServerFPEnabled { get; set; }
    /// <summary>
    /// Uses the stored Settings.Username preference. When none is stored, it falls back to the
    /// in-memory Global.userdata username, which then has to be non-null.
    /// </summary>
    private string DeviceUsername => Preferences.Get(AppConstants.Settings.Username, Models.Global.userdata.username);

    /// <summary>
    /// Reads the identity saved for fingerprint login and the local opt-in flag, which defaults to
    /// true when never set. It then starts background tasks that are not awaited, so the method
    /// returns before any server check or biometric prompt happens.
    /// </summary>
    public void CheckFingerPrintAvailability()
    {
        string username = Preferences.Get(AppStrings.UserNameForFP, "");
        var isLocallyFalse = Preferences.Get(AppStrings.IsFPAllowed, true);

        Task.Run(async () =>
        {
            // SecureStorage returns null for a missing key, which leaves IsFirstTimeLogin
            // untouched. Convert.ToBoolean accepts "true" or "false" in any letter case.
            string IsFirstLoggedIn = await SecureStorage.GetAsync(AppStrings.IsFirstLoggedIn);
            if (!String.IsNullOrEmpty(IsFirstLoggedIn))
            {
                IsFirstTimeLogin = Convert.ToBoolean(IsFirstLoggedIn);
            }
        });

        // When the flag reads true, the stored value is overwritten with "false", so later checks
        // treat the device as already used.
        if (IsFirstTimeLogin)
        {
            Task.Run(async () =>
            {
                await SecureStorage.SetAsync(AppStrings.IsFirstLoggedIn, "false");
            });
        }

        // Everything in this task depends on InstanceInfoData being loaded. Without it, no server
        // check and no biometric prompt take place.
        Task.Run(async () =>
        {
            var appCode= await SecureStorage.GetAsync(AppStrings.Appcode);
            if(AppConstants.ApiUrl.InstanceInfoData!=null)
            {
                // Any non-OK status forces isServerFPEnabled to false. An OK body counts only when
                // it deserializes and enableFingerprintLogin is true.
                var response = await App.activationService.GetAppSettings();
                if (response.StatusCode.Equals(HttpStatusCode.OK))
                {
                    var responseEntity = Newtonsoft.Json.JsonConvert.DeserializeObject<LanguageResponse>(response.Content);

                    if (responseEntity!=null && responseEntity.enableFingerprintLogin)
                    {
                        isServerFPEnabled = true;
                        
                    }
                }
                else
                {
                    isServerFPEnabled = false;
                   
                }
                // Each login type compares a different saved identity against DeviceUsername,
                // ignoring case through ToLower. For example, "ABC" saved and "abc" on the device
                // match. Any login type other than email, username or mobile prompts nothing.
                if (AppConstants.Settings.LoginType == "email")
                {
                    IsFirstTimeLogin = false;
                    string EmailAddress = Preferences.Get(AppStrings.UserNameForFPMail, "");
                    if (
                       isServerFPEnabled &&
                       !string.IsNullOrEmpty(DeviceUsername) &&
                       !string.IsNullOrEmpty(EmailAddress) &&
                       EmailAddress.ToLower() == DeviceUsername.ToLower()
                       )
                    {
                        // isLocallyFalse holds the local opt-in, so the prompt appears only when
                        // the user has not switched fingerprint login off on this device.
                        if (isLocallyFalse)
                        {
                            IsFirstTimeLogin = false;
                            // Every branch passes the UserNameForFP value to the prompt, whichever
                            // identity was compared.
                            AuthenticateBioMetric(username);
                        }
                    }
                }
                else if (AppConstants.Settings.LoginType == "username")
                {
                    // In the username branch, any exception, such as reading DeviceUsername while
                    // Global.userdata is null, is written to the console and the prompt is
                    // skipped.
                    try
                    {
                        IsFirstTimeLogin = false;
                        string UserName = Preferences.Get(AppConstants.Settings.Username, Models.Global.userdata.username);

                        if (
                        isServerFPEnabled &&
                        !string.IsNullOrEmpty(DeviceUsername) &&
                        !string.IsNullOrEmpty(username) &&
                        username.ToLower() == DeviceUsername.ToLower()
                        )
                        {
                            if (isLocallyFalse)
                            {
                                AuthenticateBioMetric(username);
                            }
                        }
                        
                    }
                    catch(Exception ex)
                    {
                        Console.WriteLine(ex);
                    }
                    
                   
                }
                else if (AppConstants.Settings.LoginType == "mobile")
                {
                    IsFirstTimeLogin = false;
                    // Mobile login compares the number saved under UserNameForFPMobile with the
                    // device username, in the same way as the email branch.
                    string MobileNumber = Preferences.Get(AppStrings.UserNameForFPMobile, "");

                    if (
                       isServerFPEnabled &&
                       !string.IsNullOrEmpty(DeviceUsername) &&
                       !string.IsNullOrEmpty(MobileNumber) &&
                       MobileNumber.ToLower() == DeviceUsername.ToLower()
                       )
                    {
                        if (isLocallyFalse)
                        {
                            AuthenticateBioMetric(username);
                        }
                    }
                }
            }
            
        });
    }
    /// <summary>
    /// Runs the fingerprint check on every appearance unless the Akavache "Logout" entry is true. A
    /// missing or unreadable entry throws, is ignored, and leaves the default of false, so the
    /// check still runs.
    /// </summary>
    protected override void OnAppearing()
    {
        #region FP Login
        try
        {
            base.OnAppearing();
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                bool logoutValue = false;
                try
                {
                    logoutValue = await Akavache.BlobCache.UserAccount.GetObject<bool>("Logout");
                }
                catch (Exception)
                {
                }
                if(!logoutValue)
                {
                    CheckFingerPrintAvailability();
                }           
            });
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
        #endregion
    }

    /// <summary>
    /// Returning false leaves the back press to the default handling.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        return false;
    }

    #region FingerPrint Login Implementation
    /// <summary>
    /// Marshals to the main thread because the sensor prompt and navigation both touch the UI. A
    /// prompt appears only when the sensor reports none of the four unusable states and the local
    /// opt-in is still true. Otherwise, it makes sure a LoginPage is on top of the stack.
    /// </summary>
    private void AuthenticateBioMetric(string username)
    {
        try
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {

                var availability = await Plugin.Fingerprint.CrossFingerprint.Current.GetAvailabilityAsync();
                var isLocallyTrue = Preferences.Get(AppStrings.IsFPAllowed, true);

                if ((availability != Plugin.Fingerprint.Abstractions.FingerprintAvailability.NoFingerprint &&
                availability != Plugin.Fingerprint.Abstractions.FingerprintAvailability.NoFallback &&
                availability != Plugin.Fingerprint.Abstractions.FingerprintAvailability.NoPermission &&
                availability != Plugin.Fingerprint.Abstractions.FingerprintAvailability.NoSensor) && isLocallyTrue)
                {
                    // Records that a usable sensor was found, before the user has answered the
                    // prompt.
                    Preferences.Set(AppStrings.FPSensorNdStorageAvailable, true);
                    var request = new Plugin.Fingerprint.Abstractions.AuthenticationRequestConfiguration(
                        $"Verify your identity",
                        $"Confirm you fingerprint so that we can verify it's you"

                    );
                    var result = await Plugin.Fingerprint.CrossFingerprint.Current.AuthenticateAsync(request);
                    // IsLoggedIn is set to "True" before the server confirms.
                    // PerformFPAuthentication sets it back to "false" on every failure path.
                    if (result.Authenticated)
                    {
                        Preferences.Set(AppStrings.IsLoggedIn, "True");

                        // The token input joins the stored user ID, platform, manufacturer and
                        // device name, then drops every hyphen. For example, "id-7" + "Android" +
                        // "Maker" + "Pad-1" becomes "id7AndroidMakerPad1" before AES encryption.
                        string anInput = Preferences.Get(AppStrings.UserIDForFP, "") + DeviceInfo.Platform.ToString() + DeviceInfo.Manufacturer + DeviceInfo.Name;
                        string raw = anInput.Replace("-", "");
                        var fpToken = AESEncryptionLayer.EncryptStringUsingAES(raw);
                        var decry = AESEncryptionLayer.DecryptStringFromBytesAes(fpToken);
                        await PerformFPAuthentication(username, fpToken);


                    }
                    else if (result.ErrorMessage == "Cancel")
                    {
                        try
                        {
                            // Only a result whose error message is exactly "Cancel" shows this
                            // toast. Any failure in the toast service is swallowed, and other
                            // failed results show nothing.
                            DependencyService.Get<IToast>().ShowToastMsg("Proceeding with normal login");
                        }
                        catch (Exception)
                        {
                        }
                    }

                }
                else
                {
                    // Pushes a new LoginPage only when the top of the stack is not already a
                    // LoginPage, so repeated checks do not pile up copies.
                    if (Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault() is not LoginPage)
                    {
                        await Application.Current.MainPage.Navigation.PushAsync(new Views.LoginPage(false));
                    }
                }
            });
        }
        catch (Exception)
        {
        }


    }
    /// <summary>
    /// Sends the username and encrypted token to the login service and branches on the outcome. OK
    /// stores the tokens and opens the home page. BadRequest maps the server error code to a toast.
    /// Any other status, or a null response, resets IsLoggedIn and shows a generic retry message.
    /// </summary>
    public async Task PerformFPAuthentication(string username, string fpToken)
    {
        var response = await App.loginService.AuthenticateusingFp(username, fpToken);
        if (response != null)
        {
            if (response.StatusCode.Equals(HttpStatusCode.OK))
            {
                try
                {
                    var bearerTokenResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<BearerTokenResponse>(response.Content);

                    //Storing the Acess Token
                    await SecureStorage.SetAsync(AppStrings.BearerToken, bearerTokenResponse.AccessToken);
                    //Storing the ReponseFromServer as a whole for the reference
                    await SecureStorage.SetAsync(AppStrings.TokenResponse, response.Content);
                    //Storing the AccessToken in preferences for the future reference of the FP LogOut

                    Preferences.Set(AppStrings.FPLoggedInToken, bearerTokenResponse.AccessToken);
                    // Stored as a 24-hour UTC timestamp with invariant culture, so reading it back
                    // with the same format does not depend on the device locale.
                    Preferences.Set(AppStrings.FPLoggedInTime, DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
                    AppConstants.bearerToken = bearerTokenResponse.AccessToken;
                    AppConstants.isFPLoginRecent = true;
                    // The home page is pushed before the profile loads, so it opens while
                    // GetUserData is still running.
                    await Application.Current.MainPage.Navigation.PushAsync(new Views.HomePage(false, false, false, true));

                    await GetUserData();

                }

                catch (Newtonsoft.Json.JsonException)
                {
                }
            }
            else if (response.StatusCode.Equals(HttpStatusCode.BadRequest))
            {
                // Any BadRequest marks the session as not logged in before the error body is
                // examined. An unparseable body falls through to the generic credentials message.
                Preferences.Set(AppStrings.IsLoggedIn, "false");
                BadRequestResponse errorResponse = null;
                try
                {
                    errorResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<BadRequestResponse>(response.Content);
                }
                catch (Exception)
                {
                }
                if (errorResponse != null)
                {
                    if (errorResponse.Error != null)
                    {

                        if (errorResponse.Error.Equals(AuthError.OTPInvalid))
                        {
                            DependencyService.Get<IToast>().ShowToastMsg(errorResponse.ErrorDescription);


                            
                        }
                        else if (errorResponse.Error.Equals(AuthError.InvalidFP))
                        {
                            DependencyService.Get<IToast>().ShowToastMsg(errorResponse.ErrorDescription);
                            
                        }
                        else if (errorResponse.Error.Equals(AuthError.AccountLockedOut))
                        {
                            // The locked-out case shows a fixed message instead of the server's
                            // description.
                            DependencyService.Get<IToast>().ShowToastMsg("This account is currently disabled. Please contact the Helpdesk at 1800 XXX XXXX");                          
                        }
                        else if (errorResponse.Error.Equals(AuthError.InvalidUserNameOrPassword))
                        {
                            DependencyService.Get<IToast>().ShowToastMsg("Login Failed: Please enter the valid credentials");
                        }
                        else if (errorResponse.Error.Equals(AuthError.AccountDisabled))
                        {
                            DependencyService.Get<IToast>().ShowToastMsg(errorResponse.ErrorDescription);
                        }
                        else if (errorResponse.Error.Equals(AuthError.PasswordExpired))
                        {
                            DependencyService.Get<IToast>().ShowToastMsg(errorResponse.ErrorDescription);
                            // For an expired password, the username is also stored under
                            // AppStrings.UserName alongside the server message.
                            Preferences.Set(AppStrings.UserName, username);
                            
                           


                        }
                        else if (errorResponse.Error.Equals(AuthError.AccountNotActivated))
                        {
                           
                            DependencyService.Get<IToast>().ShowToastMsg(errorResponse.ErrorDescription);
                        }
                        else
                        {
                            // Any error code not matched above gets the generic credentials
                            // message.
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
                    DependencyService.Get<IToast>().ShowToastMsg("Please enter the valid credentials");
                }
            }
            else
            {
                Preferences.Set(AppStrings.IsLoggedIn, "false");
                DependencyService.Get<IToast>().ShowToastMsg("Sorry, there was a problem. Please try again later.");

            }
        }
        else
        {
            // A null response from the login service is treated like a server failure but asks the
            // user to retry biometric login.
            Preferences.Set(AppStrings.IsLoggedIn, "false");
            DependencyService.Get<IToast>().ShowToastMsg("Sorry, there was a problem. Please try biometric login again later.");

        }
    }
    /// <summary>
    /// Uses the bearer token set by PerformFPAuthentication. A missing or non-OK response changes
    /// nothing. An OK response stores the raw profile in both Preferences and SecureStorage and
    /// replaces Global.userdata.
    /// </summary>
    public async Task GetUserData()
    {
        var response = await App.loginService.FetchProfileInfoAsync(AppConstants.bearerToken);

        if (response!=null && response.StatusCode==HttpStatusCode.OK)
        {
            Preferences.Set(AppStrings.UserData, response.Content);

            await SecureStorage.SetAsync(AppStrings.UserData, response.Content);
            Models.Global.userdata = Newtonsoft.Json.JsonConvert.DeserializeObject<UserData>(response.Content);

            if (!string.IsNullOrEmpty(Models.Global.userdata.culture))
            {
                // Applies the profile's culture name to the UI culture. The CultureInfo
                // constructor throws for a name the platform does not recognise.
                System.Globalization.CultureInfo.CurrentUICulture = new System.Globalization.CultureInfo(Models.Global.userdata.culture);
            }
            // Non-admin users have their details saved. Admin users only see a toast, while the
            // home page pushed earlier stays on the stack.
            if (Models.Global.userdata.isAdmin == false)
            {
                SaveUserInfoAsync();
            }
            else
            {

                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    DependencyService.Get<IToast>().ShowToastMsg("Admin users must login via the web site");
                });
            }
        }       
    }

    /// <summary>
    /// Declared async void, so GetUserData continues without waiting, and exceptions here are not
    /// returned to it. Marks the session logged in, stores the profile username, then copies the
    /// app code from secure storage into the Orgcode preference.
    /// </summary>
    private async void SaveUserInfoAsync()
    {
        Preferences.Set(AppStrings.IsLoggedIn, "True");
        
        try
        {
            Preferences.Set(AppConstants.Settings.Username, Models.Global.userdata.username);
        }
        catch (Exception)
        {
            Preferences.Set(AppConstants.Settings.Username, Models.Global.userdata.username);
        }
        var appcode = await SecureStorage.GetAsync(AppStrings.Appcode);
        Preferences.Set(AppConstants.Settings.Orgcode, appcode);
    }
    #endregion
}
