/*
 * Drives the organisation-code login step and an optional fingerprint sign-in. The constructor
 * wires two reactive commands that report their exceptions to Sentry, then loads translated labels
 * for the stored user culture from the bundled language JSON. Submitting a code trims and checks
 * it, compares it with the cached code when offline, fetches the instance info from the server,
 * and saves it to Preferences, SecureStorage and the Akavache cache before the login page is
 * pushed. CheckFingerPrintAvailability asks the server whether fingerprint login is on and, when
 * the saved names match for the current login type, shows a device fingerprint prompt. A passed
 * prompt sends a device token to the server, then saves the bearer token and loads the profile.
 * The steps share state through static AppConstants and Global fields and through storage keys,
 * such as the Appcode entry and LoginType that the submit writes and the fingerprint path reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using ALNERIO.Achievo.DependencyServices;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.Util;
using ALNERIO.Achievo.Views;
using MvvmHelpers;
using Newtonsoft.Json;
using ReactiveUI;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using System.Reactive;
using Microsoft.Maui.ApplicationModel;
using System.Globalization;
using Language = ALNERIO.Achievo.Models.Language;
using Microsoft.Maui.Devices;
using Plugin.Fingerprint.Abstractions;
using Plugin.Fingerprint;
using System.Reactive.Linq;
using ALNERIO.Achievo.Service.Services.Networking;
using Akavache;

namespace ALNERIO.Achievo.ViewModels
{
    public class LoginOrgCodePageViewModel : ReactiveObject
    {
        #region Variables

        public ICommand OrgCodeSubmit = null;

        /// <summary>
        /// Backing fields for the three login-type boxes. They are written only through
        /// setCheckBoxValue, which keeps at most one of them true.
        /// </summary>
        private bool userNameChecked;

        private bool emailChecked;

        private bool mobileNumberChecked;

        private string orgCodeText;

        private bool isLoading = false;
        private bool isLoaderVisible = false;
        private bool isContentVisible = false;

        /// <summary>
        /// Translated label for the organisation code field. getLanguage fills it, and it stays
        /// null when no language matches the user culture.
        /// </summary>
        private string organisaitonCodeText;
        /// <summary>
        /// Translated caption for the submit button, filled the same way as the label above.
        /// </summary>
        private string _btnOrgSubmit;
        #endregion

        #region Properties

        public bool IsContentVisible
        {
            get => isContentVisible;
            set => this.RaiseAndSetIfChanged(ref isContentVisible, value);
        }

        public bool IsLoaderVisible
        {
            get => isLoaderVisible;
            set => this.RaiseAndSetIfChanged(ref isLoaderVisible, value);
        }

        public bool IsLoading
        {
            get => isLoading;
            set => this.RaiseAndSetIfChanged(ref isLoading, value);
        }

        public string OrgCodeText
        {

            get => orgCodeText;
            set => this.RaiseAndSetIfChanged(ref orgCodeText, value);

        }

        public string OrganisaitonCodeText
        {
            get => organisaitonCodeText;
            set => this.RaiseAndSetIfChanged(ref organisaitonCodeText, value);
        }

        public string btnOrgSubmit
        {
            get => _btnOrgSubmit;
            set => this.RaiseAndSetIfChanged(ref _btnOrgSubmit, value);


        }

        public bool UserNameChecked
        {

            get => userNameChecked;
            // The setter passes the field name as a tag. setCheckBoxValue compares that tag as an
            // exact string, so the two spellings must agree or a tick would clear every box.
            set => setCheckBoxValue(value, "userNameChecked");


        }

        public bool MobileNumberChecked
        {

            get => mobileNumberChecked;
            set => setCheckBoxValue(value, "mobileNumberChecked");

        }

        public bool EmailChecked
        {

            get => emailChecked;
            set => setCheckBoxValue(value, "emailChecked");

        }

        /// <summary>
        /// Ticking one box clears the other two, so at most one login type is ever selected.
        /// Unticking clears only that box. A change notification is raised for each changed box.
        /// </summary>
        private void setCheckBoxValue(bool value, string str)
        {
            if (value == true)
            {
                // Each field is set to whether its tag equals str. RaiseAndSetIfChanged notifies
                // only for values that change. For example, ticking Email while UserName is ticked
                // raises UserNameChecked (true to false) and EmailChecked (false to true), but not
                // MobileNumberChecked.
                this.RaiseAndSetIfChanged(ref userNameChecked, (str == "userNameChecked") ? true : false, nameof(UserNameChecked));
                this.RaiseAndSetIfChanged(ref emailChecked, (str == "emailChecked") ? true : false, nameof(EmailChecked));
                this.RaiseAndSetIfChanged(ref mobileNumberChecked, (str == "mobileNumberChecked") ? true : false, nameof(MobileNumberChecked));
                
            }
            else if (str == "userNameChecked")
            {
                this.RaiseAndSetIfChanged(ref userNameChecked, false, nameof(UserNameChecked));
            }
            else if (str == "emailChecked")
            {
                this.RaiseAndSetIfChanged(ref emailChecked, false, nameof(EmailChecked));
            }
            else if (str == "mobileNumberChecked")
            {
                this.RaiseAndSetIfChanged(ref mobileNumberChecked, false, nameof(MobileNumberChecked));
            }
        }

        /// <summary>
        /// The command calls ExecuteTextCommand, which only posts its work to the main thread.
        /// ThrownExceptions therefore sees only errors raised before that post. Errors inside the
        /// posted block are caught there and written to the console.
        /// </summary>
        public ReactiveCommand<Unit, Unit> TheOrgCodeCommand { get; }

        /// <summary>
        /// Runs ExecuteUsernameChecked, which returns a completed observable and changes no state.
        /// </summary>
        public ReactiveCommand<Unit, Unit> TheUsernameChecked { get; }


        public string UrlPathSegment { get; }

        private bool isFirstTimeLogin;
        public bool IsFirstTimeLogin
        {
            get => isFirstTimeLogin;
            set => this.RaiseAndSetIfChanged(ref isFirstTimeLogin, value);
        }

        public IScreen HostScreen { get; }
        /// <summary>
        /// Set by CheckFingerPrintAvailability: true when the settings reply enables fingerprint
        /// login, false on a non-OK reply. An OK reply without the flag leaves the earlier value as
        /// it was.
        /// </summary>
        bool isServerFPEnabled { get; set; }

        public LoginOrgCodePageViewModel()
        {
            try
            {
                // Content is shown and the loader hidden from the start. ExecuteTextCommand swaps
                // these two while a request is in flight.
                IsLoaderVisible = false;
                IsContentVisible = true;
                TheOrgCodeCommand = ReactiveCommand.Create(
                   () => { ExecuteTextCommand(); });

                TheOrgCodeCommand.ThrownExceptions.Subscribe(ex =>
                {

                    Sentry.SentrySdk.CaptureException(ex);

                });

                TheUsernameChecked = ReactiveCommand.Create(
                   () => { ExecuteUsernameChecked(); });

                TheUsernameChecked.ThrownExceptions.Subscribe(ex =>
                {

                    Sentry.SentrySdk.CaptureException(ex);

                });
                // getLanguage is async void but contains no await, so it runs to completion here,
                // before the constructor returns.
                getLanguage();

            }
            catch (Exception e)
            {
                Console.WriteLine(e);


            }
        }

        async void getLanguage()
        {
            try
            {
                // The bundled language JSON is parsed again on every construction, and the list is
                // kept in the shared static MultiLanguage.
                AppConstants.ApiUrl.MultiLanguage = JsonConvert.DeserializeObject<List<Language>>(AppConstants.ApiUrl.ApiLanguageJson); //call language file//
                var getLanguage = AppConstants.ApiUrl.MultiLanguage;
                if (!string.IsNullOrEmpty(Global.userdata.culture))
                {
                    // Matching ignores case through ToLower and takes the first hit, so "EN-us"
                    // matches "en-US". With no hit, SelectedCultureTrans becomes null and both
                    // labels stay unset.
                    AppConstants.ApiUrl.SelectedCultureTrans = getLanguage.ToList().Where(x => x.CultureName.ToLower() == Global.userdata.culture.ToLower()).FirstOrDefault();
                    if (AppConstants.ApiUrl.SelectedCultureTrans != null)
                    {
                        OrganisaitonCodeText = AppConstants.ApiUrl.SelectedCultureTrans.OrganisationCodeTrans;
                        btnOrgSubmit = AppConstants.ApiUrl.SelectedCultureTrans.btnOrgSubmitTrans;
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

            }

        }

        IObservable<Unit> ExecuteTextCommand()
        {
            try
            {

                // Validation, network calls and navigation all run later on the main thread. The
                // method itself returns at once.
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        // The trimmed text is written back, so the bound entry shows it too. A
                        // null value stays null and is caught by the empty check below.
                        OrgCodeText = OrgCodeText != null ? OrgCodeText.Trim() : OrgCodeText;
                        if (string.IsNullOrEmpty(OrgCodeText))
                        {
                            DependencyService.Get<IToast>().ShowToastMsg("Organisation Code is mandatory");
                            return;
                        }

                        // When online, the && stops early and the cached code is never read. When
                        // offline, the user continues only if the code cached under
                        // "PreLoggedInOrgCode" equals the entered code.
                        if (NetworkConnector.CheckInternetConnectivity() == false && await NetworkConnector.CheckPreloggedInData("PreLoggedInOrgCode") != OrgCodeText.Trim())
                        {
                            DependencyService.Get<IToast>().ShowToastMsg("Organisation code does not match with the previous loggedin organisation code or no cached data to proceed with pre-loggedin data. Please turn on the internet and try again!");
                            return;
                        }


                        if (!string.IsNullOrEmpty(OrgCodeText))
                        {
                            
                            // The chained assignment turns on both the loader and the busy flag.
                            // The lines after the try block turn them off again.
                            IsLoaderVisible = IsLoading = true;
                            IsContentVisible = false;

                            // The code is saved as Appcode before the server replies, so a code
                            // the server rejects still replaces the stored one.
                            await SecureStorage.SetAsync(AppStrings.Appcode, OrgCodeText);

                            // Username wins over email, and anything else falls to "mobile". With
                            // no box ticked, LoginType is therefore "mobile".
                            AppConstants.Settings.LoginType = userNameChecked ? "username" : emailChecked ? "email" : "mobile";


                            ServiceResponse json = await App.loginService.GetInstanceInfo(OrgCodeText);

                            if (json.StatusCode.Equals(HttpStatusCode.OK))
                            {
                                // The instance info is kept under the InstanceInfo key in both
                                // Preferences and SecureStorage, and also under a per-code key
                                // below.
                                Preferences.Set(AppStrings.InstanceInfo, json.Content.ToString());
                                await SecureStorage.SetAsync(AppStrings.InstanceInfo, json.Content.ToString());

                                AppConstants.ApiUrl.InstanceInfoData = JsonConvert.DeserializeObject<Instance>(json.Content);
                                if (!string.IsNullOrEmpty(AppConstants.ApiUrl.InstanceInfoData.PrimaryColor))
                                {
                                    // The "primaryColor" app resource is replaced with the
                                    // server's colour string, and only when the server sent one.
                                    Microsoft.Maui.Controls.Application.Current.Resources["primaryColor"] = AppConstants.ApiUrl.InstanceInfoData.PrimaryColor;
                                }
                                Preferences.Set("orgCode", OrgCodeText.Trim());
                                // OrgCodeText is already trimmed, so this key matches the one
                                // CheckFingerPrintAvailability builds from the stored Appcode. For
                                // example, code "ABC" gives "InstanceInfoForABC".
                                Preferences.Set($"InstanceInfoFor{OrgCodeText}", json.Content);
                                // This cache entry is what the offline check above compares
                                // against on a later launch.
                                await BlobCache.UserAccount.InsertObject("PreLoggedInOrgCode", OrgCodeText.Trim());
                                await Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.PushAsync(new LoginPage(false));
                            }
                            else
                            {
                                DependencyService.Get<IToast>().ShowToastMsg("Invalid Organisation Code");
                            }
                            json = null;
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                    }
                    // Runs after a success, a rejected code or a caught exception. The early
                    // returns above skip it, but the loader was never shown on those paths.
                    IsLoaderVisible = IsLoading = false;
                    IsContentVisible = true;

                });

            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            return Observable.Return(Unit.Default);

        }

        IObservable<Unit> ExecuteUsernameChecked()
        {

            return Observable.Return(Unit.Default);

        }

        /// <summary>
        /// Reads IsFPAllowed, which defaults to true when it was never stored.
        /// </summary>
        private bool isLocallyFalse
        {
            get
            {
                return Preferences.Get(AppStrings.IsFPAllowed, true);
            }
        }

        private string DeviceUsername
        {
            get
            {
                // AppConstants.Settings.Username serves as the preference key here.
                // SaveUserInfoAsync writes this key after a profile load, and until then the
                // in-memory user name is returned.
                return Preferences.Get(AppConstants.Settings.Username, Global.userdata.username);
            }
        }

        public void CheckFingerPrintAvailability()
        {
            string username;
            try
            {
                
                // The fingerprint user name is read once and passed on for all three login types.
                // The email and mobile branches compare separate stored names but still pass this
                // one.
                username = Preferences.Get(AppStrings.UserNameForFP, "");
                // The work runs in the background without being awaited. The outer catch covers
                // only the preference read and starting the task.
                Task.Run(async () =>
                {
                    var Appcode = await SecureStorage.GetAsync(AppStrings.Appcode);
                    // The fingerprint path goes ahead only when instance info was cached for the
                    // stored code by an earlier successful submit.
                    if (!String.IsNullOrEmpty(Preferences.Get("InstanceInfoFor" + Appcode, "")))
                    {
                        ServiceResponse loginSettings = await App.activationService.GetAppSettings();

                        if (loginSettings.StatusCode.Equals(HttpStatusCode.OK))
                        {
                            var lang = JsonConvert.DeserializeObject<LanguageResponse>(loginSettings.Content);
                            if (lang != null)
                            {
                                if (lang.enableFingerprintLogin == true)
                                {
                                    isServerFPEnabled = true;
                                }
                               
                            }
                        }
                        else
                        {
                            isServerFPEnabled = false;
                        }
                        if (AppConstants.Settings.LoginType == "email")
                        {
                            // The email and mobile branches clear IsFirstTimeLogin, and the
                            // username branch leaves it unchanged.
                            IsFirstTimeLogin = false;
                            var emailName = Preferences.Get(AppStrings.UserNameForFPMail, "");
                           
                            if (isServerFPEnabled && !string.IsNullOrEmpty(DeviceUsername)
                            && !string.IsNullOrEmpty(emailName) &&
                            emailName.ToLower() ==
                            DeviceUsername.ToLower() &&
                             isLocallyFalse) 
                            {
                                IsFirstTimeLogin = false;
                                AuthenticateBioMetric(username);
                            }
                        }
                        else if (AppConstants.Settings.LoginType == "username")
                        {
                          

                            if (isServerFPEnabled && !string.IsNullOrEmpty(DeviceUsername)
                            && !string.IsNullOrEmpty(username) &&
                            username.ToLower() ==
                            DeviceUsername.ToLower() &&
                            isLocallyFalse
                            )
                            {
                                AuthenticateBioMetric(username);
                            }
                        }

                        else if (AppConstants.Settings.LoginType == "mobile")
                        {
                            IsFirstTimeLogin = false;
                            var mobileName = Preferences.Get(AppStrings.UserNameForFPMobile, "");
                            
                            if (isServerFPEnabled && !string.IsNullOrEmpty(DeviceUsername)
                        && !string.IsNullOrEmpty(mobileName) &&
                       mobileName.ToLower() == DeviceUsername.ToLower() && isLocallyFalse)
                            {
                                AuthenticateBioMetric(username);
                            }
                        }

                    }
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private void AuthenticateBioMetric(string username)
        {
            try
            {
                // The fingerprint prompt and any navigation have to run on the main thread, so the
                // whole check is posted there.
                MainThread.BeginInvokeOnMainThread
                (async () =>
                {
                   
                    var availability = await CrossFingerprint.Current.GetAvailabilityAsync(false); //check availability of fingerprint
                    var isFingerPrintAllowed = Preferences.Get(AppStrings.IsFPAllowed, true);
                    // Any availability other than these four values allows the prompt, provided
                    // the IsFPAllowed preference is true. Otherwise the login page is pushed.
                    if (
                            availability != FingerprintAvailability.NoFingerprint &&
                            availability != FingerprintAvailability.Denied &&
                            availability != FingerprintAvailability.NoPermission &&
                            availability != FingerprintAvailability.NoSensor
                        && isFingerPrintAllowed)
                    {
                        // Recorded before the prompt, so the flag is set even if the user later
                        // cancels.
                        Preferences.Set(AppStrings.FPSensorNdStorageAvailable, true);
                        var request = new AuthenticationRequestConfiguration("Verify your identity", "Confirm you fingerprint so that we can verify it's you");
                        var result = await CrossFingerprint.Current.AuthenticateAsync(request);
                        if (result.Authenticated) //when user is authenticated with fp
                        {

                            // Marked logged in once the local fingerprint check passes, before the
                            // server replies. It is set back to "false" when the server reply
                            // fails.
                            Preferences.Set(AppStrings.IsLoggedIn, "True");


                            // The token input is the stored user ID, platform, manufacturer and
                            // device name joined, with dashes removed. For example, "12-3" plus
                            // "Android" starts "123Android". The input is AES-encrypted and dashes
                            // are removed again from the result.
                            var fpToken = AESEncryptionLayer.EncryptStringUsingAES((Preferences.Get(AppStrings.UserIDForFP, "")
                                + DeviceInfo.Platform.ToString() +
                                DeviceInfo.Manufacturer + DeviceInfo.Name).Replace("-", ""));
                            fpToken = fpToken.Replace("-", "");
                            
                            await PerformFPAuthentication(username, fpToken);
                          
                        }
                        else if (result.ErrorMessage == "Cancel")
                        {
                            //if cancel is pressed
                            try
                            {

                                await Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.PushAsync(new LoginPage(false));

                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    else
                    {
                        await Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.PushAsync(new LoginPage(false));
                    }
                });

            }
            catch (Exception)
            {
            }
        }

        public async Task PerformFPAuthentication(string username, string fpToken)
        {
            // A null response falls to the last branch, which clears IsLoggedIn and shows a
            // generic error.
            ServiceResponse response = await App.loginService.AuthenticateusingFp(username, fpToken);
            if (response != null)
            {
                if (response.StatusCode.Equals(HttpStatusCode.OK))
                {
                    try
                    {
                        // On success the access token is kept in SecureStorage, in Preferences,
                        // and in the static bearerToken that GetUserData sends next. The login
                        // time is stored as an invariant-culture UTC string.
                        var bearerTokenResponse = JsonConvert.DeserializeObject<BearerTokenResponse>(response.Content);
                        await SecureStorage.SetAsync(AppStrings.BearerToken, bearerTokenResponse.AccessToken);

                        await SecureStorage.SetAsync(AppStrings.TokenResponse, response.Content);


                        Preferences.Set(AppStrings.FPLoggedInToken, bearerTokenResponse.AccessToken);
                        Preferences.Set(AppStrings.FPLoggedInTime, DateTime.UtcNow.ToString(CultureInfo.InvariantCulture));
                        AppConstants.bearerToken = bearerTokenResponse.AccessToken;
                        AppConstants.isFPLoginRecent = true;
                        await GetUserData();
                    }
                    catch (JsonException)
                    {
                        // Only a JSON failure is caught here, and it reverts the "True" set after
                        // the fingerprint prompt.
                        Preferences.Set(AppStrings.IsLoggedIn, "false");
                    }
                }
                else
                {
                    // The login page is pushed first, so every message below appears over it.
                    await Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.PushAsync(new LoginPage(false));

                    // Any failed reply clears the "True" set after the fingerprint check.
                    Preferences.Set(AppStrings.IsLoggedIn, "false");
                    // For a 400 reply, the body is read for an error code. Five codes show the
                    // server's ErrorDescription, while a locked account and bad credentials show
                    // fixed text. A body that cannot be parsed, or one with no Error, gets the
                    // generic credentials message.
                    if (response.StatusCode.Equals(HttpStatusCode.BadRequest))
                    {
                        Preferences.Set(AppStrings.IsLoggedIn, "false");
                        BadRequestResponse badRequestException = null;
                        try
                        {
                            badRequestException = JsonConvert.DeserializeObject<BadRequestResponse>(response.Content);
                        }
                        catch (Exception)
                        {

                        }
                        if (badRequestException != null)
                        {
                            if (badRequestException.Error != null)
                            {
                                if (badRequestException.Error.Equals(AuthError.OTPInvalid))
                                {
                                    DependencyService.Get<IToast>().ShowToastMsg(badRequestException.ErrorDescription);
                                }
                                else if (badRequestException.Error.Equals(AuthError.InvalidFP))
                                {
                                    DependencyService.Get<IToast>().ShowToastMsg(badRequestException.ErrorDescription);
                                }
                                else if (badRequestException.Error.Equals(AuthError.AccountLockedOut))
                                {
                                    DependencyService.Get<IToast>().ShowToastMsg("This account is currently disabled. Please contact the Helpdesk at 1800 XXX XXXX");
                                }
                                else if (badRequestException.Error.Equals(AuthError.InvalidUserNameOrPassword))
                                {
                                    DependencyService.Get<IToast>().ShowToastMsg("Login Failed: Please enter the valid credentials");
                                }
                                else if (badRequestException.Error.Equals(AuthError.AccountDisabled))
                                {
                                    DependencyService.Get<IToast>().ShowToastMsg(badRequestException.ErrorDescription);
                                }
                                else if (badRequestException.Error.Equals(AuthError.PasswordExpired))
                                {
                                    DependencyService.Get<IToast>().ShowToastMsg(badRequestException.ErrorDescription);
                                    // For an expired password, the user name is also stored under
                                    // UserName.
                                    Preferences.Set(AppStrings.UserName, username);
                                }
                                else if (badRequestException.Error.Equals(AuthError.AccountNotActivated))
                                {
                                    DependencyService.Get<IToast>().ShowToastMsg(badRequestException.ErrorDescription);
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
                            DependencyService.Get<IToast>().ShowToastMsg("Please enter the valid credentials");
                        }
                    }
                    else
                    {
                        // Any other status, such as 500, gets the generic try-later message.
                        DependencyService.Get<IToast>().ShowToastMsg("Sorry, there was a problem. Please try again later.");
                    }
                }
            }
            else
            {
                Preferences.Set(AppStrings.IsLoggedIn, "false");
                await Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.PushAsync(new LoginPage(false));
                DependencyService.Get<IToast>().ShowToastMsg("Sorry, there was a problem. Please try again later.");
            }
        }

        /// <summary>
        /// A null or non-OK reply leaves the saved profile and Global.userdata as they were.
        /// </summary>
        public async Task GetUserData()
        {
            // Uses the static token that PerformFPAuthentication set just before calling this.
            var response = await App.loginService.FetchProfileInfoAsync(AppConstants.bearerToken);

            if (response != null && response.StatusCode == HttpStatusCode.OK)
            {
                Preferences.Set(AppStrings.UserData, response.Content);
                await SecureStorage.SetAsync(AppStrings.UserData, response.Content);

                Global.userdata = JsonConvert.DeserializeObject<UserData>(response.Content);

                // The UI culture is changed only when the profile has a culture.
                if (!string.IsNullOrEmpty(Global.userdata.culture))
                {
                    CultureInfo.CurrentUICulture = new CultureInfo(Global.userdata.culture);
                }


                // Non-admin users get their login details saved. Admin users only see a toast, and
                // no details are saved for them.
                if (!Global.userdata.isAdmin)
                {
                    // SaveUserInfoAsync is async void, so GetUserData returns before the stored
                    // org code is written.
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
        /// Marks the user logged in, stores the user name under the key DeviceUsername reads, and
        /// copies the Appcode from SecureStorage into the Orgcode preference.
        /// </summary>
        private async void SaveUserInfoAsync()
        {
            Preferences.Set(AppStrings.IsLoggedIn, "True");


            try
            {
                Preferences.Set(AppConstants.Settings.Username, Global.userdata.username);
            }
            catch (Exception)
            {
                Preferences.Set(AppConstants.Settings.Username, Global.userdata.username);
            }
            var Appcode = await SecureStorage.GetAsync(AppStrings.Appcode);

            Preferences.Set(AppConstants.Settings.Orgcode, Appcode);
        }
        #endregion
    }
}
