/*
 * Drives the home screen's tab bar, the hub tile taps and fingerprint sign-in. Each of the four
 * tab commands turns on one page flag and turns off the others. It also resets the other tabs'
 * icons and gray text, and colors the active tab with the instance primary color. The Training and
 * Rewards tabs and the invoice and sales entry points first need cached data under a given key;
 * without it they show the culture's cache toast. Fingerprint sign-in runs
 * CheckFingerPrintAvailability, then AuthenticateBioMetric, then PerformFPAuthentication, then
 * GetUserData, which stores the profile and pushes HomePage.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.DependencyServices;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.Util;
using ALNERIO.Achievo.Views;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using ReactiveUI;
using Preferences = Microsoft.Maui.Storage.Preferences;
using SecureStorage = Microsoft.Maui.Storage.SecureStorage;


namespace ALNERIO.Achievo.ViewModels;


public partial class HomeViewModel : ReactiveObject
{
    /// <summary>
    /// Opens the invoice history page only when offline data is cached under "InvoiceClaimConfig";
    /// otherwise shows the translated cache message. As an async void method it catches every
    /// exception itself and writes it to the console, because a caller could not observe it.
    /// </summary>
    public async void ViewAllInvoiceCommand()
    {
        try
        {
            Boolean isDatafound = await isOfflineDataAvailableAsync("InvoiceClaimConfig");
            if (isDatafound)
            {
                await App.Current.MainPage.Navigation.PushAsync(new InvoiceHistoryContentPage());
            }
            else
            {
                DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.CachecTrans);
            }
        }
        catch (Exception ex)
        {

            Console.WriteLine(ex);
        }
    }
    /// <summary>
    /// Same gate as ViewAllInvoiceCommand, using the same "InvoiceClaimConfig" cache key, but it
    /// pushes the sales history page instead.
    /// </summary>
    public async void ViewSalesClaimTab()
    {
        try
        {
            Boolean isDatafound = await isOfflineDataAvailableAsync("InvoiceClaimConfig");
            if (isDatafound)
            {
                await App.Current.MainPage.Navigation.PushAsync(new SalesHistoryPage());
            }
            else
            {
                DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.CachecTrans);
            }
        }
        catch (Exception ex)
        {

            Console.WriteLine(ex);
        }
    }
    /// <summary>
    /// classId is either the "ViewAll" sentinel id from the tile that showLimitedContestData
    /// appends, or a JSON-serialized hub item whose type chooses the detail page. Null or empty
    /// input does nothing.
    /// </summary>
    public async void HubItemTappedCommand(string classId)
    {
        try
        {
            if (!string.IsNullOrEmpty(classId) && classId == "ViewAll")
            {
                // Reads the backing field, not the property, so each "ViewAll" tap flips between
                // the full contest view and the home view. In both cases the hub components are
                // reloaded below.
                if (showHomePage)
                {
                    HomeIcon = "default_home_icon.png";
                    HomeTextColor = "#555555";
                    ShowHomePage = false;
                    ShowContestPage = true;
                    ShowFullView = true;
                    ContestFullView = true;
                }
                else
                {
                    ShowHomePage = true;
                    ShowFullView = false;
                    ContestFullView = false;
                    ShowContestPage = false;
                }

               

                GetHubPageAllComponents(true, false);

                // Returns early so the sentinel string is never handed to the JSON parser below.
                return;
            }
            else if (!string.IsNullOrEmpty(classId))
            {
               IsPopupVisible = false;
               // The same string is parsed as JSON for type and selectedItem, and also matched as
               // an Id against ItemsContest to get the tile's image and HTML content. Both are
               // passed on to the detail pages.
               hubPageResponse.Item data = JsonConvert.DeserializeObject<hubPageResponse.Item>(classId);
                var actualData = ItemsContest.ToList().Where(x => x.Id == classId).FirstOrDefault();
                // Types not listed here (any other value) navigate nowhere, but the popup has
                // already been hidden above.
                if (data.type == "promotion")
                {
                    if (!string.IsNullOrEmpty(classId))
                    {
                        await App.Current.MainPage.Navigation.PushAsync(new PerformanceHubPage(classId, "", data.selectedItem.name, actualData.ImageSource, actualData.htmlContent));
                    }
                }
                else if (data.type == "goalquest")
                {
                    if (!string.IsNullOrEmpty(classId))
                    {
                        try
                        {
                            await App.Current.MainPage.Navigation.PushAsync(new GoalquestPage(data.selectedItem.id, classId, actualData.ImageSource));
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex);
                        }
                    }
                }else if (data.type == "game")
                {
                    // Only the game and quiz branches check connectivity, because they open web
                    // URLs; the other types push pages directly.
                    if(AppConstants.NetworkStatus== NetworkAccess.Internet)
                    {
                        // Builds the game URL by replacing the "legal/privacypolicy" segment of
                        // the instance's privacy policy URL with the game arcade path and
                        // appending the selected item's id. GamePage is expected to read it back
                        // from Global.GameUrlUpdate.
                        Global.GameUrlUpdate = AppConstants.ApiUrl.InstanceInfoData.PrivacyPolicyUrl.Replace("legal/privacypolicy", "/engage/gamearcade/index/") + data.selectedItem.id;

                        await App.Current.MainPage.Navigation.PushAsync(new GamePage());
                    }
                    else
                        DependencyService.Get<IToast>().ShowToastMsg("Please Check Internet Connectivity");
                }
                else if (data.type == "cms")
                {
                    if (!string.IsNullOrEmpty(classId))
                    {
                        try
                        {
                            await App.Current.MainPage.Navigation.PushAsync(new CMSPage(data.selectedItem.id, classId));
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex);
                        }
                    }
                }
                else if (data.type == "quiz")
                {
                    if (AppConstants.NetworkStatus == NetworkAccess.Internet)
                    {
                        // Same derivation as the game URL, but with the quiz path segment. The
                        // result goes into Global.QuizUrlUpdate for QuizPage.
                        Global.QuizUrlUpdate = AppConstants.ApiUrl.InstanceInfoData.PrivacyPolicyUrl.Replace("legal/privacypolicy", "quizsurvey/quizandquestionnaire/index/") + data.selectedItem.id;

                        // The push is started without being awaited, so a navigation failure here
                        // does not reach the surrounding catch.
                        _ = App.Current.MainPage.Navigation.PushAsync(new QuizPage());
                    }
                    else
                        DependencyService.Get<IToast>().ShowToastMsg("Please Check Internet Connectivity");
                }
                else if (data.type == "league")
                {
                    if (!string.IsNullOrEmpty(classId))
                    {
                        // League tiles pass the whole JSON string as the first argument, while
                        // goalquest, cms and threshold pages get selectedItem.id.
                        await App.Current.MainPage.Navigation.PushAsync(new LeaderBoardPage(classId, data.selectedItem.name, actualData.ImageSource, actualData.htmlContent));
                    }
                }
                else if (data.type == "mythresholdawards")
                {
                    if (!string.IsNullOrEmpty(classId))
                    {
                        await App.Current.MainPage.Navigation.PushAsync(new MyThresholdPage(data.selectedItem.id,actualData.ImageSource));
                    }
                }               
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    /// <summary>
    /// Switches to the full contest view. Contest gets the primary color and every other tab is
    /// reset to its default icon and the gray "#555555". It returns a completed single-value
    /// observable because the work is synchronous.
    /// </summary>
    private IObservable<Unit> ExecuteTheShowContestPageCommand()
    {
        ShowHomePage = false;
        ShowContestPage = true;
        ShowRewardsPage = false;
        ShowTrainingHubPage = false;
        ShowFullView = true;
        ContestFullView = true;
        // Reloads the hub components for the full view before the icons are reset; the flags above
        // are already set when it runs.
        GetHubPageAllComponents(true, false);

        ContestIcon = Contest;
        RewardsIcon = Rewards;
        TrainingIcon = training;
        HomeIcon = "default_home_icon.png";

        HomeTextColor = "#555555";
        // Falls back to "#f7931e" when the instance has no primary color. The same fallback is
        // used for every active tab below.
        ContestTextColor = !string.IsNullOrEmpty(AppConstants.ApiUrl.InstanceInfoData.PrimaryColor) ? AppConstants.ApiUrl.InstanceInfoData.PrimaryColor : "#f7931e";
        RewardsTextColor = "#555555";
        TrainingTextColor = "#555555";

        return Observable.Return(Unit.Default);
    }

 
    /// <summary>
    /// Restores the home tab. The contest list is trimmed back to three tiles plus "ViewAll" first,
    /// so the home carousel never shows the full list left over from the contest view.
    /// </summary>
    private IObservable<Unit> ExecuteTheShowHomePageCommand()
    {
        showLimitedContestData();
        ShowHomePage = true;
        // One chained assignment clears the contest loader, both full-view flags and the rewards
        // page.
        ContestFullView =  ShowContestLoader =  ShowFullView =  ShowRewardsPage = false;
        ShowTrainingHubPage = false;
        RewardsIcon = Rewards;
        TrainingIcon = training;
        ShowContestPage = false;
        ContestIcon = Contest;
        
        ContestTextColor = "#555555";
        // Home is the only tab whose active icon is a literal file name here. The other tabs
        // always get their stored Contest, Rewards and training values, whether active or not.
        HomeIcon = "active_home.svg";
        HomeTextColor = !string.IsNullOrEmpty(AppConstants.ApiUrl.InstanceInfoData.PrimaryColor) ? AppConstants.ApiUrl.InstanceInfoData.PrimaryColor : "#f7931e";   
        RewardsTextColor = "#555555";
        TrainingTextColor = "#555555";
        return Observable.Return(Unit.Default);
    }

    /// <summary>
    /// The cache check and the tab switch are posted to the main thread in an async lambda that
    /// nothing awaits. The returned observable therefore completes without waiting for them, and
    /// the flags change only if data is cached under "GetHubDataAsync_".
    /// </summary>
    private IObservable<Unit> ExecuteTheShowTrainingHubPageCommand()
    {
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            var isDatafound = await isOfflineDataAvailableAsync("GetHubDataAsync_");
            if (isDatafound)
            {
                try
                {
                    ShowHomePage = false;
                    ShowRewardsPage = false;
                    ShowTrainingHubPage = true;
                    ShowFullView = false;
                    ShowContestPage = false;

                    ContestIcon = Contest;
                    ContestTextColor = "#555555";
                    RewardsIcon = Rewards;
                    HomeIcon = "default_home_icon.png";
                    TrainingIcon = training;

                    HomeTextColor = "#555555";
                    RewardsTextColor = "#555555";
                    TrainingTextColor = !string.IsNullOrEmpty(AppConstants.ApiUrl.InstanceInfoData.PrimaryColor) ? AppConstants.ApiUrl.InstanceInfoData.PrimaryColor : "#f7931e";
                    // Loads the training hub components after the flags and colors are set.
                    getTypeHubPageComponents();

                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            }
            else
            {
                DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.CachecTrans);
            }

        });

        return Observable.Return(Unit.Default);
    }
    /// <summary>
    /// Works like the training tab, but gates on the "GetMostRedeemedProducts" cache and shows the
    /// rewards page. Unlike the training tab, it has no inner try block.
    /// </summary>
    private IObservable<Unit> ExecuteTheShowRewardsPageCommand()
    {
  
        MainThread.BeginInvokeOnMainThread(async () =>
        {
          
            var isDatafound = await isOfflineDataAvailableAsync("GetMostRedeemedProducts");
          
            if (isDatafound)
            {
                ShowHomePage = false;
                ShowRewardsPage = true;
                ShowTrainingHubPage = false;
                ShowFullView = false;
                ShowContestPage = false;

                ContestIcon = Contest;
                ContestTextColor = "#555555";
                RewardsIcon = Rewards;
                HomeIcon = "default_home_icon.png";
                TrainingIcon = training;

                RewardsTextColor = !string.IsNullOrEmpty(AppConstants.ApiUrl.InstanceInfoData.PrimaryColor) ? AppConstants.ApiUrl.InstanceInfoData.PrimaryColor : "#f7931e";
                HomeTextColor = "#555555";
                TrainingTextColor = "#555555";
                // The most-redeemed products are fetched only while isMostRedeemAPIInvoked is
                // false, so switching tabs again does not repeat the request once that flag is
                // set.
                if (!isMostRedeemAPIInvoked)
                {
                    GetMostRedeemedProducts();
                }
            }
            else
            {
                DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.CachecTrans);
            }

        });

        return Observable.Return(Unit.Default);
    }
    /// <summary>
    /// Decides whether to offer fingerprint login. The work runs on a background task, so this
    /// catch only sees exceptions thrown while starting it, not ones thrown inside the task.
    /// </summary>
    private void CheckFingerPrintAvailability()
    {
        try
        {
            // This UserNameForFP value is what AuthenticateBioMetric receives in every login-type
            // branch, even where a different stored id is compared.
            String username = Microsoft.Maui.Storage.Preferences.Get(AppStrings.UserNameForFP, "");
            Task.Run(async () =>
            {
                String orgCode = await Microsoft.Maui.Storage.SecureStorage.GetAsync(AppStrings.Appcode);
                // The check goes ahead only if instance info for the stored org code is cached in
                // preferences; otherwise nothing happens and no login page is pushed.
                if (!string.IsNullOrEmpty(Microsoft.Maui.Storage.Preferences.Get("InstanceInfoFor" + orgCode, "")))
                {
                    
                    ServiceResponse serviceResponse = await App.activationService.GetAppSettings();

                    // An OK reply turns the server flag on only when enableFingerprintLogin is
                    // true, and any other status turns it off. An OK reply with the option
                    // disabled leaves the previous value unchanged.
                    if (serviceResponse.StatusCode.Equals(HttpStatusCode.OK))
                    {
                        LanguageResponse response = JsonConvert.DeserializeObject<LanguageResponse>(serviceResponse.Content);

                        if ((response != null) && (response.enableFingerprintLogin))
                        {
                            isServerFPEnabled = true;
                        }
                    }
                    else
                    {
                        isServerFPEnabled = false;
                    }

                    // Each login type compares its own stored id with DeviceUsername
                    // case-insensitively through ToLower. Email uses UserNameForFPMail, username
                    // uses UserNameForFP and mobile uses UserNameForFPMobile. All of them also
                    // need the server flag and isLocallyFalse.
                    if (AppConstants.Settings.LoginType == "email")
                    {
                        IsFirstTimeLogin = false;
                        String EmailuserId = Microsoft.Maui.Storage.Preferences.Get(AppStrings.UserNameForFPMail, "");
                        if (isServerFPEnabled && !string.IsNullOrEmpty(DeviceUsername) && !string.IsNullOrEmpty(EmailuserId) && EmailuserId.ToLower()==DeviceUsername.ToLower() && isLocallyFalse)
                        {
                            IsFirstTimeLogin = false;
                            AuthenticateBioMetric(username);
                        }
                    }
                    else if (AppConstants.Settings.LoginType == "username")
                    {
                        IsFirstTimeLogin = false;
                        if (isServerFPEnabled && !string.IsNullOrEmpty(DeviceUsername) && !string.IsNullOrEmpty(username) && username.ToLower()==(DeviceUsername.ToLower()) && isLocallyFalse)
                        {
                            AuthenticateBioMetric(username);
                        }
                    }
                    else if(AppConstants.Settings.LoginType == "mobile")
                    {
                        IsFirstTimeLogin = false;
                        String mobileUserId = Microsoft.Maui.Storage.Preferences.Get(AppStrings.UserNameForFPMobile, "");
                        if (isServerFPEnabled && !string.IsNullOrEmpty(DeviceUsername) && !string.IsNullOrEmpty(mobileUserId) && mobileUserId.ToLower() == (DeviceUsername.ToLower()) && isLocallyFalse)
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
    /// <summary>
    /// Prompts for a fingerprint on the main thread and, on success, builds a device-bound token
    /// for PerformFPAuthentication. The posted lambda is not awaited, so the empty catch does not
    /// see its exceptions.
    /// </summary>
    private void AuthenticateBioMetric(String username)
    {
        try
        {
            //check device has FP or not
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                // Any state other than the four excluded ones counts as usable. The user's
                // IsFPAllowed preference defaults to true when it was never set.
                var availability = await CrossFingerprint.Current.GetAvailabilityAsync();
                var isenableFP = Preferences.Get(AppStrings.IsFPAllowed, true);

                if (
                    (availability != FingerprintAvailability.NoFingerprint
                    && availability != FingerprintAvailability.Denied
                    && availability != FingerprintAvailability.NoPermission
                    && availability != FingerprintAvailability.NoSensor)
                    && isenableFP)
                {
                    // Records that a sensor is available before the prompt, so the flag is set
                    // even if the user then fails or cancels.
                    Preferences.Set(AppStrings.FPSensorNdStorageAvailable, true);
                    var request = new AuthenticationRequestConfiguration("Verify your identity", "Confirm you fingerprint so that we can verify it's you");
                    var result = await CrossFingerprint.Current.AuthenticateAsync(request);
                    if (result.Authenticated)
                    {
                        // IsLoggedIn is set to "True" before the server has accepted the token.
                        // PerformFPAuthentication sets it back to "false" when the server reply
                        // fails.
                        Preferences.Set(AppStrings.IsLoggedIn, "True");
                        // The token input is the stored fingerprint user id followed by the
                        // platform, manufacturer and device name, with hyphens removed before
                        // encryption. Hyphens are removed again from the encrypted text on the
                        // next line.
                        String aes = AESEncryptionLayer.EncryptStringUsingAES((Preferences.Get(AppStrings.UserIDForFP, "") + Microsoft.Maui.Devices.DeviceInfo.Platform.ToString() + Microsoft.Maui.Devices.DeviceInfo.Manufacturer + Microsoft.Maui.Devices.DeviceInfo.Name).Replace("-", ""));
                        aes = aes.Replace("-", "");
                        await PerformFPAuthentication(username, aes);
                    }
                    else
                    {
                        // Only an error message of exactly "Cancel" sends the user to the login
                        // page. Other failures leave the current page as it is, and a navigation
                        // error there is ignored.
                        if (result.ErrorMessage == "Cancel")
                        {
                            try
                            {
                                await App.Current.MainPage.Navigation.PushAsync(new LoginPage(false));
                            }
                            catch (Exception)
                            {

                            }
                        }

                    }
                }
                else
                {
                    // With no usable sensor, or fingerprint login turned off locally, the user
                    // goes straight to the password login page.
                    await App.Current.MainPage.Navigation.PushAsync(new LoginPage(false));
                }
            });


        }
        catch (Exception)
        {

        }
    }
    /// <summary>
    /// Posts a login activity record with the stored bearer token. Errors are only written to the
    /// console, and the reply is not used beyond the status check.
    /// </summary>
    public async void SendLoginReport()
    {
        try
        {
            LoginReport _report = new LoginReport();
            // Uses a fixed en-US culture with the month/day/year, 24-hour pattern, so the
            // separators do not depend on the device's culture.
            _report.LoginDateTime = DateTimeOffset.Now.ToString("MM/dd/yyyy, HH:mm:ss", CultureInfo.GetCultureInfo("en-US")).ToString();
            _report.Source = "MobileApp";
            _report.browserName = Microsoft.Maui.Devices.DeviceInfo.Platform.ToString();
            _report.browserVersion = Microsoft.Maui.Devices.DeviceInfo.VersionString;
            // Builds the user agent as labeled pairs separated by " | ": make, then model, then
            // device name.
            _report.userAgent = "Make | " + Microsoft.Maui.Devices.DeviceInfo.Manufacturer + " | Model | " + Microsoft.Maui.Devices.DeviceInfo.Model + " | Device Name | " + Microsoft.Maui.Devices.DeviceInfo.Name;
            _report.loginType = AppConstants.Settings.LoginType;
            _report.loginMethod = AppConstants.Settings.LoginMode;

            String bearer = await Microsoft.Maui.Storage.SecureStorage.GetAsync(AppStrings.BearerToken);
            ServiceResponse serviceResponse = await App.loginService.LoginActivityReport(_report, bearer);

            if (serviceResponse.StatusCode == HttpStatusCode.OK)
            {

                try
                {
                    Task.Run(() =>
                    {
                    });
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
              
            }
                       
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    /// <summary>
    /// Marks the user as logged in and stores the username and org code in preferences. The
    /// username is stored under the key held in AppConstants.Settings.Username. Because the method
    /// is async void, GetUserData goes on to navigate without waiting for the org code to be
    /// written.
    /// </summary>
    private async void SaveUserInfoAsync()
    {
        Microsoft.Maui.Storage.Preferences.Set(AppStrings.IsLoggedIn, "True");
        try
        {
            Microsoft.Maui.Storage.Preferences.Set(AppConstants.Settings.Username, Global.userdata.username);
        }
        catch (Exception)
        {
            Microsoft.Maui.Storage.Preferences.Set(AppConstants.Settings.Username, Global.userdata.username);
        }
        // The org code is copied from secure storage into preferences under the key held in
        // AppConstants.Settings.Orgcode.
        String orgCode = await Microsoft.Maui.Storage.SecureStorage.GetAsync(AppStrings.Appcode);

        Microsoft.Maui.Storage.Preferences.Set(AppConstants.Settings.Orgcode, orgCode);
       
    }
    /// <summary>
    /// Fetches the profile with the current AppConstants.bearerToken. A null reply or a reply that
    /// is not OK returns without navigating or showing a message.
    /// </summary>
    public async Task GetUserData()
    {
        ServiceResponse response = await App.loginService.FetchProfileInfoAsync(AppConstants.bearerToken);
        
        // Only an OK reply's content is stored.
        if (response != null && response.StatusCode == HttpStatusCode.OK)
        {
            // The raw profile JSON is kept both in preferences and in secure storage under the
            // same UserData key before it is parsed into Global.userdata.
            Microsoft.Maui.Storage.Preferences.Set(AppStrings.UserData, response.Content);
            await Microsoft.Maui.Storage.SecureStorage.SetAsync(AppStrings.UserData, response.Content);
            Global.userdata = JsonConvert.DeserializeObject<UserData>(response.Content);
            // The culture string comes from the profile; the UI culture is changed only when the
            // profile has one.
            if (!string.IsNullOrEmpty(Global.userdata.culture))
            {
                CultureInfo.CurrentUICulture = new CultureInfo(Global.userdata.culture);
            }

            // Non-admin users are saved and sent to HomePage. Admin users only get a toast on the
            // main thread and stay where they are.
            if (!Global.userdata.isAdmin)
            {
                SaveUserInfoAsync();
                await App.Current.MainPage.Navigation.PushAsync(new HomePage(false, false, false, true));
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
   /// Exchanges the user name and encrypted fingerprint token for a bearer token. A null reply and
   /// every status other than OK lead back to LoginPage with the IsLoggedIn preference set to
   /// "false".
   /// </summary>
   public async Task PerformFPAuthentication(string username, string fpToken)
    {
        
        ServiceResponse response = await App.loginService.AuthenticateusingFp( username, fpToken);
       
        if(response != null)
        {
            if (response.StatusCode.Equals(HttpStatusCode.OK))
            {
                BearerTokenResponse bearerTokenResponse;
                try
                {
                    // On OK, the access token, the full token response and the logged-in flag go
                    // to secure storage. The token and the time of the fingerprint login also go
                    // to preferences, and then the profile is fetched. A JSON parsing error skips
                    // every step after the one that failed, with no message.
                    bearerTokenResponse = JsonConvert.DeserializeObject<BearerTokenResponse>(response.Content);
                    await Microsoft.Maui.Storage.SecureStorage.SetAsync(Constants.AppStrings.BearerToken, bearerTokenResponse.AccessToken);
                    await Microsoft.Maui.Storage.SecureStorage.SetAsync(Constants.AppStrings.TokenResponse, response.Content);
                    await Microsoft.Maui.Storage.SecureStorage.SetAsync(Constants.AppStrings.IsLoggedIn, "true");
                    Microsoft.Maui.Storage.Preferences.Set(AppStrings.FPLoggedInToken, bearerTokenResponse.AccessToken);
                    Microsoft.Maui.Storage.Preferences.Set(AppStrings.FPLoggedInTime, DateTime.UtcNow.ToString("", CultureInfo.InvariantCulture));
                    AppConstants.bearerToken = bearerTokenResponse.AccessToken;
                    // Sets the shared token and the recent-fingerprint-login flag before
                    // GetUserData runs, because it reads AppConstants.bearerToken.
                    AppConstants.isFPLoginRecent = true;
                    await GetUserData();
                }
                catch (JsonException)
                {
                }
            }
            else
            {
                // Login page navigation is awaited before the flag is cleared, so the preference
                // is written only after the push completes.
                await App.Current.MainPage.Navigation.PushAsync(new LoginPage(false));
                Microsoft.Maui.Storage.Preferences.Set(Constants.AppStrings.IsLoggedIn, "false");

                if (response.StatusCode.Equals(HttpStatusCode.BadRequest))
                {
                    // A BadRequest also clears the logged-in flag in secure storage.
                    Microsoft.Maui.Storage.Preferences.Set(Constants.AppStrings.IsLoggedIn, "false");
                    await Microsoft.Maui.Storage.SecureStorage.SetAsync(Constants.AppStrings.IsLoggedIn, "false");
                    // If the body cannot be parsed, res stays null and the generic "valid
                    // credentials" toast below is shown.
                    BadRequestResponse res = null;
                    try
                    {
                        res = JsonConvert.DeserializeObject<BadRequestResponse>(response.Content);
                    }
                    catch (Exception)
                    {

                    }

                    if (res != null && res.Error != null)
                    {
                        // Most known errors show the server's own description. Locked-out and
                        // invalid-credential errors use fixed texts instead, and any unknown error
                        // code gets the generic credentials message.
                        if (res.Error.Equals(AuthError.OTPInvalid))
                        {
                            DependencyService.Get<IToast>().ShowToastMsg(res.ErrorDescription);
                        }
                        else if (res.Error.Equals(AuthError.InvalidFP))
                        {
                            DependencyService.Get<IToast>().ShowToastMsg(res.ErrorDescription);
                        }
                        else if (res.Error.Equals(AuthError.AccountLockedOut))
                        {
                            DependencyService.Get<IToast>().ShowToastMsg("This account is currently disabled. Please contact the Helpdesk at 1800 XXX XXXX");
                        }
                        else if (res.Error.Equals(AuthError.InvalidUserNameOrPassword))
                        {
                            DependencyService.Get<IToast>().ShowToastMsg("Login Failed: Please enter the valid credentials");
                        }
                        else if (res.Error.Equals(AuthError.AccountDisabled))
                        {
                            DependencyService.Get<IToast>().ShowToastMsg(res.ErrorDescription);
                            
                        }
                        else if (res.Error.Equals(AuthError.PasswordExpired))
                        {
                            DependencyService.Get<IToast>().ShowToastMsg(res.ErrorDescription);
                            // For an expired password, the user name is saved so the security
                            // settings page can use it, and that page is then opened.
                            Preferences.Set(AppStrings.UserName, username);
                            await App.Current.MainPage.Navigation.PushAsync(new SecuritySettingsPage());
                        }
                        else if (res.Error.Equals(AuthError.AccountNotActivated))
                        {
                            DependencyService.Get<IToast>().ShowToastMsg(res.ErrorDescription);
                        }
                       
                        else
                        {
                            
                            DependencyService.Get<IToast>().ShowToastMsg("Please enter the valid credentials");
                        }
                    }
                    else
                        DependencyService.Get<IToast>().ShowToastMsg("Please enter the valid credentials");
                }
                else
                   DependencyService.Get<IToast>().ShowToastMsg("Sorry, there was a problem. Please try again later.");
            }
        }
       else
        {
            // A null reply means there was no usable response at all, so the logged-in flag is
            // cleared and the user returns to the login page with a generic retry message.
            Microsoft.Maui.Storage.Preferences.Set(Constants.AppStrings.IsLoggedIn, "false");
            await App.Current.MainPage.Navigation.PushAsync(new LoginPage(false));
            DependencyService.Get<IToast>().ShowToastMsg("Sorry, there was a problem. Please try again later.");
        }
    }
    /// <summary>
    /// Cuts ItemsContest down to its first three tiles and, only when three were kept, adds a
    /// "ViewAll" tile that HubItemTappedCommand recognizes by its Id. For example, five contests
    /// become three plus "ViewAll", while two contests stay two with no extra tile. A list of three
    /// contests plus an earlier "ViewAll" tile becomes the same four items again.
    /// </summary>
    private void showLimitedContestData()
    {
        try
        {
            var COL = new ObservableCollection<ContestCarousel>();
            foreach (var item in ItemsContest)
            {
                if (COL.Count < 3)
                COL.Add(item);
            }
            if (COL.Count > 2)
            {
                // The sentinel tile has blank titles, values and image. Only DefaultValue, its Id
                // and the translated "View All" text are set.
                var obj = new ContestCarousel();
                obj.DefaultValue = true;
                obj.Title1 = "";
                obj.Title2 = "";
                obj.Title3 = "";
                obj.Title4 = "";
                obj.Value1 = "";
                obj.Value2 = "";                
                obj.ImageSource = "";
                obj.Id = "ViewAll";
                obj.ViewAll= AppConstants.ApiUrl.SelectedCultureTrans.ViewAll;
                COL.Add(obj);
            }
            ItemsContest = COL;
        }
        catch (Exception)
        {
        }
    }
}
