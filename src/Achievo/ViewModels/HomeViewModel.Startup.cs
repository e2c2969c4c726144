/*
 * Sets up the home screen's view model when it is created. The constructor links the signed-in
 * user to push notifications and Sentry, resets which parts of the screen are visible, and creates
 * the ReactiveUI commands, each of which reports its failures to Sentry. Two jobs are queued on
 * the main thread: one loads settings, hub content, translations, profile, menus and balance; the
 * other checks for an app update and then reveals the content and may start the biometric prompt.
 * The other methods read app settings to set catalogue flags or decide on fingerprint prompts,
 * apply cached translations, record a language choice and open articles. Most shared state lives
 * in static AppConstants, Global.userdata, Preferences and SecureStorage.
 */
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.Service;
using ALNERIO.Achievo.Views;
using ReactiveUI;
using System.Reactive;
using Microcharts;
using SkiaSharp;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Sentry;
using Mopups.Services;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
namespace ALNERIO.Achievo.ViewModels
{
    public partial class HomeViewModel : ReactiveObject
    {
        /// <summary>
        /// The home section is the one shown first; the contest, rewards and training sections
        /// start hidden.
        /// </summary>
        private bool showHomePage = true;
        private string pointsSummaryDisplay = "0";
        private string userName = "";
        /// <summary>
        /// The menu icons start empty, so nothing is drawn for these slots until they are assigned
        /// elsewhere.
        /// </summary>
        private string firstMenuIcon = string.Empty;
        private string secondMenuIcon = string.Empty;
        private string thirdMenuIcon = string.Empty;
        private string fourthMenuIcon = string.Empty;
        private string rewardsIcon = string.Empty;
        /// <summary>
        /// The home tab starts with its active icon, matching showHomePage being true.
        /// </summary>
        private string homeIcon = "active_home.svg";
        private string aboutIcon = "SettingsIcon.png";
        private string claimHistoryIcon = "claim_history.png";
        private string contactUsIcon = "contact_us.png";
        private string howToEarnIcon = "how_to_earn.png";
        private string howToRedeemIcon = "how_to_redeem.png";
        private string photoContestIcon = "photo_contest.png";
        private string privacyPolicyIcon = "privacy_policy.png";
        private string scanIcon = "scan.png";
        private string uploadPhotoIcon = "upload_photo.png";
        private string contestIcon = string.Empty;
        private string _Contest = string.Empty;
        private string _Rewards = string.Empty;
        private string _training = string.Empty;
        private string trainingIcon = string.Empty;
        /// <summary>
        /// The home tab label takes the instance's primary color when one is set, and a fixed
        /// fallback color otherwise. This is read once, when the instance is built. The other tab
        /// labels below start in the same inactive grey.
        /// </summary>
        private string homeTextColor = !string.IsNullOrEmpty(AppConstants.ApiUrl.InstanceInfoData?.PrimaryColor) ? AppConstants.ApiUrl.InstanceInfoData.PrimaryColor : "#f7931e";
        private string rewardsTextColor = "#555555";
        private string contestTextColor = "#555555";
        private string trainingTextColor = "#555555";
        /// <summary>
        /// Both loaders start visible and stay up until their content has loaded.
        /// </summary>
        private bool showBannerLoader = true;
        private bool showContestLoader = true;
        private List<ChartEntry> entries1 = new List<ChartEntry>();
        /// <summary>
        /// The empty string converts implicitly to an ImageSource, so the contest image starts as
        /// an empty file source rather than null.
        /// </summary>
        private ImageSource _imageForContest = "";
        private ImageSource theProgramLogo = ImageSource.FromFile("logo_threeicon.png");
        private double _imageOverlayOpacity = 0.5;
        private ImageSource profileImage = "user3.png";

        /// <summary>
        /// showHomePagePopUp becomes IsFirstTimeLogin, which controls the intro popup.
        /// showBiometricPopUp asks for the biometric prompt for returning users. isCachedData is
        /// passed to the hub loader. The whole body sits in a try with a finally, so the update
        /// check is still queued even if setup throws partway.
        /// </summary>
        public HomeViewModel(bool showHomePagePopUp, bool showBiometricPopUp = false, bool isCachedData = false)
        {
            try
            {
                // A null tier leaves Tier null. A null Global.userdata throws here, which skips
                // all setup up to the catch.
                this.Tier = Global.userdata.tier?.ToString();


                // Logs this user into OneSignal by id, so push notifications are sent to this
                // user.
                OneSignalSDK.DotNet.OneSignal.Login(Global.userdata.id);
                // Every Sentry event captured after this point carries the homepage screen tag and
                // the user's id, username and email.
                SentrySdk.ConfigureScope(scope =>
                {
                    scope.SetTag("screen", "homepage");

                    scope.User = new SentryUser
                    {
                        Id = Global.userdata.id,
                        Username = Global.userdata.username,
                        Email = Global.userdata.email,  // optional
                    };
                });


                // The cast needs the main page to be a NavigationPage. Any other page throws into
                // the outer catch and skips the rest of the setup, although the update check in
                // finally still runs.
                if (Application.Current.PlatformAppTheme == AppTheme.Dark)
                {
                    ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = Colors.White;
                }
                else
                {
                    ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = Colors.White;
                }
                if (AppConstants.ApiUrl.InstanceInfoData != null && !string.IsNullOrEmpty(AppConstants.ApiUrl.InstanceInfoData.LogoUrl))
                {
                    TheProgramLogo = ImageSource.FromUri(new Uri(AppConstants.ApiUrl.InstanceInfoData.LogoUrl));
                }
                TheProgramLogo = "logo_threeicon.png";

                // Clears the logout flag in memory. The Akavache insert below records the same
                // false value in the user account cache.
                AppConstants.Settings.Logout = false;
                // The queued update check reads this value later, when it decides between the
                // intro popup and the biometric prompt.
                IsFirstTimeLogin = showHomePagePopUp;
                Color primaryColorValue = Color.FromArgb(Application.Current.Resources["primaryColor"].ToString());
                // The starting view state: loader shown, content hidden, popups and full view
                // closed, home section on. The update check below reverses the loader and content
                // flags.
                IsLoaderVisible = true;
                isContentVisible = false;
                ShowContestFullViewLoader = false;
                IsPopupVisible = false;
                ShowFullView = false;
                ShowHomePage = true;
                ShowContestPage = false;
                string deviceModel = string.Empty;
                Akavache.BlobCache.UserAccount.InsertObject<bool>("Logout", false);
                // The offline checks of the menu entries read the network state recorded here.
                isOfflineAsync();
                // The loading runs in an async lambda on the main thread. The constructor does not
                // wait for it, and since the lambda is async void, none of its exceptions reach
                // the constructor's catch.
                MainThread.BeginInvokeOnMainThread(async () =>
                                 {
                    var updatedLang = await SecureStorage.GetAsync("updatedLang");



                    // The UI culture comes from the stored user culture; a null or unknown culture
                    // name is logged and the current UI culture is kept.
                    try
                    {
                        System.Globalization.CultureInfo.CurrentUICulture =
                                            new System.Globalization.CultureInfo(Global.userdata.culture);
                    }
                    catch (Exception cultureEx)
                    {
                        Console.WriteLine(cultureEx);
                    }

                                     // GetAppSettings is async void and starts without waiting.
                                     // getLanguage runs synchronously on the cached language JSON.
                                     // None of these calls is awaited, so their results can arrive
                                     // in any order.
                                     GetAppSettings();
                                     GetHubPageAllComponents(false, isCachedData);
                                     getLanguage();

                                     getProfileImage();

                                     getUserMenus();
                                     getBalancePoints();

                                     // With no culture chosen yet, the combo box shows English.
                                     // Otherwise it shows the last chosen name as stored.
                                     if (string.IsNullOrEmpty(AppConstants.ApiUrl.lastChosenCulture))
                                     {

                                         ComboBoxSelectedItem = "English";
                                     }
                                     else if (!string.IsNullOrEmpty(AppConstants.ApiUrl.lastChosenCulture))
                                     {

                                         ComboBoxSelectedItem = AppConstants.ApiUrl.lastChosenCulture.ToString();
                                     }
                                     // The user data is fetched only when secure storage holds
                                     // nothing under "UserData".
                                     if (string.IsNullOrEmpty(await SecureStorage.GetAsync("UserData")))
                                     {
                                         await GetUserData();
                                     }
                                     var firstLogin = await SecureStorage.GetAsync(AppStrings.IsFirstLoggedIn);
                                     // With no bearer token, the login page replaces the main page
                                     // outright, which drops the whole navigation stack and not
                                     // just this screen.
                                     if (string.IsNullOrEmpty(AppConstants.bearerToken))
                                     {
                                         Application.Current.MainPage = new NavigationPage(new LoginPage(false));
                                     }
                                     else
                                     {
                                         if (string.IsNullOrEmpty(firstLogin))
                                             isFirstTimeLogin = Convert.ToBoolean(firstLogin);
                                     }
                                 });
               
                // A null first name still builds a greeting, "Hey ,".
                TheUserName = "Hey " + Global.userdata.firstName + ",";
                // The plain actions use Create. The four tab switches use CreateFromObservable
                // because their handlers return observables.
                ProfileCommand = ReactiveCommand.Create(ProfileExecuteCommand);
                HubItemCommand = ReactiveCommand.Create(HubItemExecuteCommand);
                TheViewAllCommand = ReactiveCommand.Create(ExecuteViewAllCommand);
                IconBackForViewAll = ReactiveCommand.Create(ExecuteViewAllBackCommand);
                TheShowHomePageCommand = ReactiveCommand.CreateFromObservable(ExecuteTheShowHomePageCommand);
                TheShowContestPageCommand = ReactiveCommand.CreateFromObservable(ExecuteTheShowContestPageCommand);
                TheShowRewardsPageCommand = ReactiveCommand.CreateFromObservable(ExecuteTheShowRewardsPageCommand);
                TheShowTrainingHubPageCommand = ReactiveCommand.CreateFromObservable(ExecuteTheShowTrainingHubPageCommand);
                AddInvoiceCommand = ReactiveCommand.Create(ExecuteAddInvoiceCommand);
                ScanCouponCommand = ReactiveCommand.Create(ExecuteScanCouponCommand);
                RedeemButtonCommand = ReactiveCommand.Create(ExecuteRedeemCommand);
              
                // ReactiveUI sends unhandled command exceptions to ThrownExceptions, and with no
                // subscriber they go to the default handler, which rethrows them. Subscribing on
                // every command sends those failures to Sentry instead.
                ProfileCommand.ThrownExceptions.Subscribe(ex =>
                {
                    SentrySdk.CaptureException(ex);
                });
                HubItemCommand.ThrownExceptions.Subscribe(ex =>
                {
                    SentrySdk.CaptureException(ex);
                });
                this.TheViewAllCommand.ThrownExceptions.Subscribe(ex =>
                {
                    SentrySdk.CaptureException(ex);


                });
                this.IconBackForViewAll.ThrownExceptions.Subscribe(ex =>
                {
                    SentrySdk.CaptureException(ex);
                });


                this.TheShowHomePageCommand.ThrownExceptions.Subscribe(ex =>
                {
                    SentrySdk.CaptureException(ex);
                });
                this.TheShowContestPageCommand.ThrownExceptions.Subscribe(ex =>
                {
                    SentrySdk.CaptureException(ex);
                });
                this.TheShowRewardsPageCommand.ThrownExceptions.Subscribe(ex =>
                {
                    SentrySdk.CaptureException(ex);
                });
                this.TheShowTrainingHubPageCommand.ThrownExceptions.Subscribe(ex =>
                {
                    SentrySdk.CaptureException(ex);
                });
                this.AddInvoiceCommand.ThrownExceptions.Subscribe(ex =>
                {
                    SentrySdk.CaptureException(ex);
                });
                this.ScanCouponCommand.ThrownExceptions.Subscribe(ex =>
                {
                    SentrySdk.CaptureException(ex);
                });
                this.RedeemButtonCommand.ThrownExceptions.Subscribe(ex =>
                {
                    SentrySdk.CaptureException(ex);
                });
            }
            catch (Exception e)
            {
                // Constructor failures go only to the console, not to Sentry.
                Console.WriteLine(e);
            }


            finally
            {
                // Fetch the update on the main thread

                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        // Everything after this await decides when the loader gives way to the
                        // content, so every path below clears IsLoaderVisible except the update
                        // alert.
                        ServiceResponse response = await App.loginService.CheckAppUpdate();

                        string storeName;

                        // Any platform other than Android gets the App Store label in the message.
                        if (Device.RuntimePlatform.ToLower() == "android")
                        {
                            storeName = "Play Store";
                        }
                        else
                        {
                            storeName = "App Store";
                        }

                        // Only an OK response with content is parsed. Any other answer just shows
                        // the content and hides the loader, with no intro popup or biometric
                        // prompt.
                        if (response.Content != null & response.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            AppUpdate appUpdate = JsonConvert.DeserializeObject<AppUpdate>(response.Content);

                            // When no store version is given, no comparison is made, and the same
                            // first-login handling runs as in the up-to-date case.
                            if (appUpdate.androidStoreVersion != null)
                            {
                                // Both values must be plain integers: build "42" against store
                                // "43" shows the alert, while a dotted version such as "1.2" makes
                                // int.Parse throw and the catch logs it and shows the content.
                                var playStoreVersion = int.Parse(appUpdate.androidStoreVersion);

                                var currentAppVersion = int.Parse(VersionTracking.CurrentBuild); //get current app version

                                // When an update is available, only the alert appears. The
                                // visibility flags are left alone in this branch, so the loader
                                // stays on and the content stays hidden.
                                if (playStoreVersion > currentAppVersion)
                                {
                                    var url = new Uri("https://play.google.com/store/apps/details?id=YOUR_APP_PACKAGE_ID");
                                    // Pressing the alert's Update App button opens the store URL
                                    // through the platform launcher.
                                    var alertConfig = new Acr.UserDialogs.AlertConfig()
                                    {
                                        Message = "Updated Version of app is available in the " + storeName,
                                        OkText = "Update App",
                                        OnAction = async () =>
                                        {
                                            await Launcher.Default.OpenAsync(url);
                                        }
                                    };
                                    Acr.UserDialogs.UserDialogs.Instance.Alert(alertConfig);
                                }
                                else
                                {
                                    // First login turns on the intro blocks for the whole app and
                                    // shows the intro popup over the content.
                                    if (IsFirstTimeLogin)
                                    {
                                        AppConstants.Settings.ShouldShowIntroBlocks = true;
                                        this.IsContentVisible = true;
                                        this.IsPopupVisible = true;
                                        this.IsLoaderVisible = false;
                                        if (!IsPopupVisible)
                                        {
                                            ShowBiometricPopup();
                                        }
                                    }
                                    else
                                    {
                                        // A returning user gets no intro blocks or popup. The
                                        // biometric prompt opens only when the constructor was
                                        // asked for it.
                                        AppConstants.Settings.ShouldShowIntroBlocks = false;
                                        this.IsPopupVisible = false;
                                        this.IsContentVisible = true;
                                        this.IsLoaderVisible = false;
                                        if (showBiometricPopUp)
                                        {
                                            ShowBiometricPopup();
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // No version to compare, so this is the same first-login and
                                // returning-user handling as the up-to-date branch above.
                                if (IsFirstTimeLogin)
                                {
                                    AppConstants.Settings.ShouldShowIntroBlocks = true;
                                    this.IsContentVisible = true;
                                    this.IsPopupVisible = true;
                                    this.IsLoaderVisible = false;
                                    if (!IsPopupVisible)
                                    {
                                        ShowBiometricPopup();
                                    }
                                }
                                else
                                {
                                    AppConstants.Settings.ShouldShowIntroBlocks = false;
                                    this.IsPopupVisible = false;
                                    this.IsContentVisible = true;
                                    this.IsLoaderVisible = false;
                                    if (showBiometricPopUp)
                                    {
                                        ShowBiometricPopup();
                                    }
                                }
                            }


                        }
                        else
                        {
                            // A failed or empty update response still reveals the content, so the
                            // screen is not left on the loader.
                            this.IsContentVisible = true;
                            this.IsLoaderVisible = false;
                        }

                    }
                    catch (Exception ex)
                    {
                        // Any failure in the update check, including a parse error, is logged and
                        // the content is shown anyway.
                        Console.WriteLine(ex);
                        this.IsContentVisible = true;
                        this.IsLoaderVisible = false;
                    }
                });
            }

        }

        /// <summary>
        /// Because this is async void, callers cannot await it, and its exceptions never leave the
        /// method. It copies the merchandise and experience flags from the first catalogue
        /// reference into the static AppConstants.catalogReferencesFlag, which other code reads. A
        /// non-OK response leaves the previous flags in place.
        /// </summary>
        private async void GetAppSettings()
        {
            try
            {
                ServiceResponse response = await App.activationService.GetAppSettings();

                if (response.Content != null && response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var responseContent = response.Content;
                    LanguageResponse languagedata = JsonConvert.DeserializeObject<LanguageResponse>(responseContent);
                    // Only the first entry is read. An empty catalogueReferences list throws here
                    // and is logged, so the flags keep their earlier values.
                    AppConstants.catalogReferencesFlag.isMerchandise = (bool)languagedata.catalogueReferences[0].isEnableMerchandise;
                    AppConstants.catalogReferencesFlag.isExperience = (bool)languagedata.catalogueReferences[0].isEnableExperience;

                }
            }

            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Parses the language JSON cached in AppConstants, replaces the static MultiLanguage list,
        /// and picks the entry whose culture name matches the user's culture. It then copies that
        /// entry's strings into the tab, news, balance and reward labels. A null JSON string makes
        /// the deserializer throw, and the exception is logged.
        /// </summary>
        private void getLanguage()
        {
            try
            {
                var responseContent = AppConstants.ApiUrl.ApiLanguageJson;
                AppConstants.ApiUrl.MultiLanguage = JsonConvert.DeserializeObject<List<Models.Language>>(responseContent);

                var teams = AppConstants.ApiUrl.MultiLanguage;
                if (!string.IsNullOrEmpty(Global.userdata.culture))
                {
                    // The match ignores case: a user culture of "en-GB" matches an entry named
                    // "EN-gb". With no match, SelectedCultureTrans becomes null and the labels
                    // keep their current text.
                    AppConstants.ApiUrl.SelectedCultureTrans = teams.ToList()
                               .Where(x => x.CultureName.ToLower() == Global.userdata.culture.ToLower())
                               .FirstOrDefault();
                    if (AppConstants.ApiUrl.SelectedCultureTrans != null)
                    {
                        this.TheHomeText = AppConstants.ApiUrl.SelectedCultureTrans.Home;
                        this.TheContestTextHeader = AppConstants.ApiUrl.SelectedCultureTrans.Contest;
                        // The contest header and the contest tab both take the same Contest
                        // string.
                        this.TheContestText = AppConstants.ApiUrl.SelectedCultureTrans.Contest;
                        this.TheRewardsText = AppConstants.ApiUrl.SelectedCultureTrans.Reward;
                        this.TheTrainingText = AppConstants.ApiUrl.SelectedCultureTrans.Training;
                        this.NewsHeaderText = AppConstants.ApiUrl.SelectedCultureTrans.News;
                        this.BalancePoints = AppConstants.ApiUrl.SelectedCultureTrans.YourBalancePoints;

                        this.RewardsDescription = AppConstants.ApiUrl.SelectedCultureTrans.RewardDescription;
                        this.CheckOutLabelHeader = AppConstants.ApiUrl.SelectedCultureTrans.CheckOutLabelHeader;
                        this.RedeemBtnText = AppConstants.ApiUrl.SelectedCultureTrans.RedeemBtnsTrans;

                    }
                }
                else
                {
                    // Only an empty user culture reaches this message. A culture with no match in
                    // the list takes the silent path above.
                    Console.WriteLine("failed language");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Hides the intro popup and then fetches the app settings again to learn whether the
        /// server allows fingerprint login. It ends by pushing either the fingerprint permission
        /// popup or a login page. Because it is async void, callers continue without waiting, and
        /// failures are only logged.
        /// </summary>
        public async void ShowBiometricPopup()
        {
            try
            {
                this.IsPopupVisible = false;

                ServiceResponse response = await App.activationService.GetAppSettings();
                bool isServerFPEnabled = false;
                // Fingerprint login counts as enabled only when the response is OK, the settings
                // parse, and enableFingerprintLogin is true. Every other outcome leaves it
                // disabled.
                if (response.StatusCode.Equals(System.Net.HttpStatusCode.OK))
                {

                    LanguageResponse appSettings = JsonConvert.DeserializeObject<LanguageResponse>(response.Content);

                    if (appSettings != null)
                    {
                        if (appSettings.enableFingerprintLogin)
                        {
                            isServerFPEnabled = true;
                        }

                    }

                }

                bool isLastLoginWasFP = Preferences.Get(AppStrings.IsLoginViaFP, false);
                // Passing false checks biometric availability without allowing a device passcode
                // fallback.
                var availability = await CrossFingerprint.Current.GetAvailabilityAsync(false);

                // Clears the stored last-login mobile number and email before either page is
                // pushed.
                Preferences.Remove(AppStrings.LastLoginUserMobile);
                Preferences.Remove(AppStrings.LastLoginUserEmail);

                // The permission popup can appear only when fingerprint login was not used
                // recently and the server enables it.
                if ((!AppConstants.isFPLoginRecent && isServerFPEnabled))
                {
                    // Only an exact Available status shows the popup. Any other status, such as no
                    // enrolled fingerprint, pushes the login page instead.
                    if (availability == FingerprintAvailability.Available)
                    {
                        await MopupService.Instance.PushAsync(new FingerPrintPermissionPopupPage());
                    }
                    else
                    {
                        await App.Current.MainPage.Navigation.PushAsync(new LoginPage(false));
                    }
                }
                else
                {
                    // The login page is pushed onto the existing stack, so the home page stays
                    // beneath it.
                    await App.Current.MainPage.Navigation.PushAsync(new LoginPage(false));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);

            }
        }
        /// <summary>
        /// The work runs on a thread-pool thread through Task.Run, so the method returns at once.
        /// The catch below only sees errors from starting the task. Failures inside the task stay
        /// in the returned Task, which nothing awaits.
        /// </summary>
        public void ShowFingerPrintPopup()
        {
            try
            {
                Task.Run(async () =>
                {
                    this.IsPopupVisible = false;
                    var mess = string.Empty;


                    // Any non-OK response or null settings leaves server fingerprint login
                    // disabled.
                    ServiceResponse response = await App.activationService.GetAppSettings();
                    bool isServerFPEnabled = false;
                    if (response.StatusCode.Equals(System.Net.HttpStatusCode.OK))
                    {

                        LanguageResponse appSettings = JsonConvert.DeserializeObject<LanguageResponse>(response.Content);

                        if (appSettings != null)
                        {
                            if (appSettings.enableFingerprintLogin)
                            {
                                isServerFPEnabled = true;
                            }
                            else
                            {
                                isServerFPEnabled = false;
                            }

                        }
                        else
                        {
                            isServerFPEnabled = false;
                        }
                    }
                    else
                    {
                        isServerFPEnabled = false;
                    }

                    // These preferences record which user last turned on fingerprint login,
                    // whether that user allowed it, whether the last login used it, and which user
                    // turned it off.
                    string LastFpEnabledUser = Preferences.Get(AppStrings.UserNameForFP, "");
                    bool isFpAllowedbyUser = Preferences.Get(AppStrings.IsFPAllowed, false);
                    bool isLastLoginWasFP = Preferences.Get(AppStrings.IsLoginViaFP, false);
                    bool isFpDisabled = Preferences.Get(AppStrings.IsFPDisabled, false);
                    string fpDisabledUsername = Preferences.Get(AppStrings.UserNameForFPDisabled, "");
                    var availability = await CrossFingerprint.Current.GetAvailabilityAsync(false);

                    // Stores the identifier that matches the login type and blanks the other one.
                    // A username login blanks both, any other type leaves both unchanged, and a
                    // null LoginType throws inside the task.
                    if (AppConstants.Settings.LoginType.ToLower() == "mobile")
                    {
                        Preferences.Set(AppStrings.LastLoginUserMobile, Global.userdata.mobileNumber);
                        Preferences.Set(AppStrings.LastLoginUserEmail, "");
                    }
                    else if (AppConstants.Settings.LoginType.ToLower() == "email")
                    {
                        Preferences.Set(AppStrings.LastLoginUserEmail, Global.userdata.email);
                        Preferences.Set(AppStrings.LastLoginUserMobile, "");
                    }
                    else if (AppConstants.Settings.LoginType.ToLower() == "username")
                    {

                        Preferences.Set(AppStrings.LastLoginUserMobile, "");
                        Preferences.Set(AppStrings.LastLoginUserEmail, "");
                    }

                    // Continues only when fingerprint login was not used recently, the device
                    // reports none of these four unavailable states, and the server enables it.
                    // Any other status, Available included, passes the check.
                    if ((!AppConstants.isFPLoginRecent && availability != FingerprintAvailability.NoApi && availability != FingerprintAvailability.NoFallback
                        && availability != FingerprintAvailability.NoFingerprint && availability != FingerprintAvailability.NoImplementation) && isServerFPEnabled)
                    {
                        // show prompt to user and get consent if not done already
                        Preferences.Set(AppStrings.FPSensorNdStorageAvailable, true);
                        // A user whose last login used the fingerprint is not prompted again.
                        if (!isLastLoginWasFP)
                        {
                            //dont disturb user 

                            if (string.IsNullOrEmpty(LastFpEnabledUser) ||
                                (LastFpEnabledUser == Global.userdata.username && !isFpAllowedbyUser) ||
                                LastFpEnabledUser != Global.userdata.username)
                            {
                                // not disabled, so when disabling will see permissions as needed
                                if (string.IsNullOrEmpty(fpDisabledUsername) || Global.userdata.username != fpDisabledUsername)
                                {
                                    await MopupService.Instance.PushAsync(new FingerPrintPermissionPopupPage());
                                }

                            }

                        }
                        // For the user who already allowed it, the username is saved under the
                        // preference key taken from AppConstants.Settings.Username.
                        if (LastFpEnabledUser == Global.userdata.username && isFpAllowedbyUser)
                        {
                            Preferences.Set(AppConstants.Settings.Username, Global.userdata.username);
                        }
                    }
                    else
                    {
                        // Records that the sensor or the server setting rules fingerprint login
                        // out.
                        Preferences.Set(AppStrings.FPSensorNdStorageAvailable, false);

                    }
                });

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        /// <summary>
        /// Follows the fingerprint method's pattern on a thread-pool thread, using the facial-ID
        /// setting and preferences. It shows no popup. Its only writes are hiding the intro popup
        /// and storing the last-login identifier. Errors inside the task are not caught here.
        /// </summary>
        public void ShowFacialIdPopup()
        {
            try
            {
                Task.Run(async () =>
                {
                    this.IsPopupVisible = false;
                    var mess = string.Empty;
                    ServiceResponse response = await App.activationService.GetAppSettings();
                    bool isServerFacialIdEnabled = false;
                    // A non-OK response leaves facial-ID login disabled.
                    if (response.StatusCode.Equals(System.Net.HttpStatusCode.OK))
                    {

                        LanguageResponse appSettings = JsonConvert.DeserializeObject<LanguageResponse>(response.Content);

                        if (appSettings != null)
                        {
                            if (appSettings.enableFacialIdLogin)
                            {
                                isServerFacialIdEnabled = true;
                            }
                            else
                            {
                                isServerFacialIdEnabled = false;
                            }

                        }
                    }

                    string LastFid = Preferences.Get(AppStrings.UserNameForFacialId, "");
                    bool isFidAllowedbyUser = Preferences.Get(AppStrings.IsFacialIdAllowed, false);
                    bool isLastLoginWasFid = Preferences.Get(AppStrings.IsLoginViaFacialId, false);
                    bool isFidDisabled = Preferences.Get(AppStrings.IsFacialIdDisabled, false);
                    string fidDisabledUsername = Preferences.Get(AppStrings.UserNameForFacialIdDisabled, "");


                    var availability = await CrossFacialId.Current.GetAvailabilityAsync();

                    // Uses the same identifier rules as the fingerprint method: the identifier for
                    // the login type is kept, the other is blanked, and a username login blanks
                    // both.
                    if (AppConstants.Settings.LoginType.ToLower() == "mobile")
                    {
                        Preferences.Set(AppStrings.LastLoginUserMobile, Global.userdata.mobileNumber);
                        Preferences.Set(AppStrings.LastLoginUserEmail, "");
                    }
                    else if (AppConstants.Settings.LoginType.ToLower() == "email")
                    {
                        Preferences.Set(AppStrings.LastLoginUserEmail, Global.userdata.email);
                        Preferences.Set(AppStrings.LastLoginUserMobile, "");
                    }
                    else if (AppConstants.Settings.LoginType.ToLower() == "username")
                    {
                        Preferences.Set(AppStrings.LastLoginUserMobile, "");
                        Preferences.Set(AppStrings.LastLoginUserEmail, "");
                    }
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Choosing the item that is already current does nothing. Otherwise the choice is
        /// recorded, mapped to a culture, and saved to secure storage after any reload.
        /// </summary>
        public async void SelectedLanguageCommand(string selectedItem)
        {
            try
            {
                var mess = string.Empty;

                if (AppConstants.ApiUrl.lastChosenCulture != selectedItem)
                {
                    AppConstants.ApiUrl.lastChosenCulture = selectedItem;

                    // Only "English" and "French" map to cultures. Any other name updates the
                    // chosen culture and the watermark but keeps the previous culture.
                    if (selectedItem == "English")
                    {
                        Global.userdata.culture = "en-GB";
                    }
                    else if (selectedItem == "French")
                    {
                        Global.userdata.culture = "fr-FR";
                    }

                    ComboBoxWaterMark = selectedItem;

                    var updatedLang = await SecureStorage.GetAsync("updatedLang");


                    // A fresh home page is pushed only when the chosen culture differs from the
                    // culture saved in secure storage, so the new translations get loaded; the
                    // chosen culture is then saved.
                    if (!string.IsNullOrEmpty(selectedItem) && updatedLang != Global.userdata.culture)
                    {
                        await App.Current.MainPage.Navigation.PushAsync(new HomePage(AppConstants.Settings.ShouldShowIntroBlocks, false, false, false));
                    }
                    // The culture is saved even when no page was pushed. For example, with "en-GB"
                    // stored and French chosen, "fr-FR" differs, so a new home page is pushed and
                    // then "fr-FR" is stored.
                    await SecureStorage.SetAsync("updatedLang", Global.userdata.culture);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        /// <summary>
        /// The class id packs four article values separated by "&amp;split&amp;". For example,
        /// "a&amp;split&amp;b&amp;split&amp;c&amp;split&amp;d" gives the four page arguments a, b,
        /// c and d. Fewer than four parts throws, the exception is logged, and nothing is pushed.
        /// Any extra parts are ignored.
        /// </summary>
        public async void ArticleItemTappedCommand(string classId)
        {
            try
            {
                // The popup and loader are hidden before the article page is pushed, so they are
                // not showing when the user comes back.
                this.IsPopupVisible = false;
                this.IsLoaderVisible = false;
                string[] list = classId.Split("&split&");
                await App.Current.MainPage.Navigation.PushAsync(new ArticleContentPage(list[0].ToString(), list[1].ToString(), list[2].ToString(), list[3].ToString()));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

    }
}
