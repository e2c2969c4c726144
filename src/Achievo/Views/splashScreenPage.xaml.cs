/*
 * Decides where the app goes at startup and restores the saved session. The constructor sets up
 * push notifications and the Akavache cache, then reads cached preferences into static
 * `AppConstants` and this page's properties. It then applies the cached organisation's colours to
 * the app resources. After a short delay, `OnAppearing` uses those values and the stored bearer
 * token to replace the main page with onboarding, an organisation-code page, a login page or the
 * home page. `updateTokenCall` exchanges the stored refresh token for new tokens and routes to
 * home or login, clearing stored credentials when the exchange fails.
 */
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.DependencyServices;
using ALNERIO.Achievo.Models;
using OneSignalSDK.DotNet;
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Reactive.Linq;
using Akavache;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using System.Threading.Channels;

namespace ALNERIO.Achievo.Views;

public partial class splashScreenPage : ContentPage
{

    /// <summary>
    /// Raw value of the `AppStrings.IsLoggedIn` preference; only a case-insensitive "true" leads to
    /// the token-restoring branch of `OnAppearing`.
    /// </summary>
    public string IsLoggedIn { get; set; }

    public string tokenResponse { get; set; }
    public string appInstanceData { get; set; }
    /// <summary>
    /// Serialized user JSON from preferences, deserialized into `Global.userdata` once a token is
    /// restored or refreshed.
    /// </summary>
    public string userData { get; set; }

    public string InstanceInfoData { get; set; }

    public string PreLoggedInOrgCode { get; set; }

    public splashScreenPage()
    {
        InitializeComponent();
        Application.Current.UserAppTheme = AppTheme.Light;
        OneSignal.Debug.LogLevel = OneSignalSDK.DotNet.Core.Debug.LogLevel.VERBOSE;
        OneSignal.Initialize("YOUR_ONESIGNAL_APP_ID");
        OneSignal.Notifications.RequestPermissionAsync(true);
        // Akavache is started here, before any `BlobCache.UserAccount` use in the logout paths
        // below.
        Akavache.Registrations.Start("Achievo2.0");
        // `localStorage` must run before `Instancedetail`, because that method reads
        // `AppConstants.instanceInfo` and `preLoggedInOrgCode`, which `localStorage` fills.
        localStorage();
        Instancedetail();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // The work is marshalled to the main thread because each branch replaces
        // `Application.Current.MainPage`.
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            // Keeps the splash screen visible for 1.5 seconds before any navigation happens.
            await Task.Delay(1500);
            if (VersionTracking.Default.IsFirstLaunchEver)
            {
                Application.Current.MainPage = new NavigationPage(new Views.GetStartedContentPage());
            }
            else if (IsLoggedIn == null)
            {
                Application.Current.MainPage = new NavigationPage(new LoginPage(false));
            }
            else if (IsLoggedIn != null && IsLoggedIn.ToLower() == "true")
            {
                try
                {
                    // `PleaseWait` becomes the navigation root, so the later `PushAsync` calls
                    // stack `HomePage` or `LoginPage` on top of it.
                    Application.Current.MainPage = new NavigationPage(new PleaseWait());
                    // A missing token becomes "", which `JsonConvert` deserializes to null, so the
                    // else branch sends the user to login.
                    tokenResponse = await SecureStorage.GetAsync(AppStrings.TokenResponse) ?? "";
                    var tokenResponseData = JsonConvert.DeserializeObject<BearerTokenResponse>(tokenResponse);
                    if (tokenResponseData != null)
                    {
                        AppConstants.bearerToken = tokenResponseData.AccessToken;
                        AppConstants.refreshToken = tokenResponseData.RefreshToken;
                    }
                    else
                    {
                        Application.Current.MainPage = new NavigationPage(new LoginPage(false));
                        return;
                    }

                    Global.userdata = JsonConvert.DeserializeObject<UserData>(userData);
                    // Formats the expiry with seven fractional digits and parses it back with the
                    // same pattern.
                    AppConstants.expiresUTC = DateTime.ParseExact(tokenResponseData.ExpiresUtc.ToString("yyyy-MM-ddTHH:mm:ss.fffffffZ"), "yyyy-MM-ddTHH:mm:ss.fffffffZ", CultureInfo.InvariantCulture);

                    DateTimeOffset currentDateTime;
                    DateTime iii = DateTime.Now;
                    iii = iii.ToUniversalTime();
                    // Current UTC time, taken through the same format round trip as the expiry;
                    // only its date part is used below.
                    currentDateTime = DateTime.ParseExact(iii.ToString("yyyy-MM-ddTHH:mm:ss.fffffffZ"), "yyyy-MM-ddTHH:mm:ss.fffffffZ",
                    CultureInfo.InvariantCulture);
                    var fpUserName = Preferences.Get("usernameforFp", "");
                    // Only calendar dates are compared, so a token counts as valid for its whole
                    // expiry day. For example, a token expiring at 10:00 UTC still passes at 18:00
                    // UTC that day. The home page opens only if no "usernameforFp" preference is
                    // stored.
                    if (tokenResponseData.ExpiresUtc.Date >= currentDateTime.Date && string.IsNullOrEmpty(fpUserName))
                    {
                        Application.Current.MainPage.Navigation.PushAsync(new HomePage(false, false, false, true));
                    }
                    else if (!string.IsNullOrEmpty(fpUserName) && fpUserName == Global.userdata.username)
                    {
                        Application.Current.MainPage = new NavigationPage(new LoginPage(false));
                    }
                    else
                    {
                        // Reached when the token's date has passed with no "usernameforFp" stored,
                        // or when "usernameforFp" names a different user. Clears the login flag
                        // and secure storage and records a logout in the cache.
                        DependencyService.Get<IToast>().ShowToastMsg("Auto Login Failed");
                        Preferences.Set(AppStrings.IsLoggedIn, "");
                        SecureStorage.RemoveAll();
                        BlobCache.UserAccount
                            .InsertObject("Logout", true);
                        Application.Current.MainPage.Navigation.PushAsync(new LoginPage(false));
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    Application.Current.MainPage = new NavigationPage(new LoginPage(false));
                }
            }
            else
            {
                // Reached when `IsLoggedIn` holds anything other than "true", such as the ""
                // written on logout. With no cached instance info the user must first enter an
                // organisation code.
                Application.Current.MainPage = new NavigationPage(string.IsNullOrEmpty(AppConstants.instanceInfo) ? new LoginPageOrgCodeContentPage() : new LoginPage(false));
            }
        });
    }

    /// <summary>
    /// Trades `AppConstants.refreshToken` for new tokens. `isLogin` picks whether a successful
    /// refresh opens home or login. An async void method has nobody to observe its exceptions, so
    /// they are logged here.
    /// </summary>
    async void updateTokenCall(bool isLogin)
    {
        try
        {
            var response = await App.loginService.AuthenticateAsyncWithRefreshToken(AppConstants.refreshToken);
            // A null response falls through without navigating.
            if (response != null)
            {
                if (response.Content != null && response.StatusCode == HttpStatusCode.OK)
                {
                    var jsonResult = JsonConvert.DeserializeObject<BearerTokenResponse>(response.Content);
                    // The raw response is kept in secure storage; the splash screen reads it on
                    // the next start.
                    await SecureStorage.SetAsync(AppStrings.TokenResponse, response.Content);
                    AppConstants.bearerToken = jsonResult.AccessToken;
                    AppConstants.refreshToken = jsonResult.RefreshToken;

                    Global.userdata = JsonConvert.DeserializeObject<UserData>(userData);

                    if (isLogin)
                    {
                        await Application.Current.MainPage.Navigation.PushAsync(new HomePage(false, false, false,true));
                    }
                    else
                    {
                        await Application.Current.MainPage.Navigation.PushAsync(new LoginPage(false));
                    }
                }
                else if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    DependencyService.Get<IToast>().ShowToastMsg("Session Expired");
                    Preferences.Set(AppStrings.IsLoggedIn, "");
                    SecureStorage.RemoveAll();
                    await BlobCache.UserAccount
                        .InsertObject("Logout", true);
                    await Application.Current.MainPage.Navigation.PushAsync(new LoginPage());
                }
                else
                {
                    DependencyService.Get<IToast>().ShowToastMsg("Auto Login Failed");
                    Preferences.Set(AppStrings.IsLoggedIn, "");
                    SecureStorage.RemoveAll();
                    await BlobCache.UserAccount
                        .InsertObject("Logout", true);
                    await Application.Current.MainPage.Navigation.PushAsync(new LoginPage());
                }
            }

        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    /// <summary>
    /// Both branches apply the instance's primary, secondary and tertiary colours to app resources,
    /// then save the raw instance JSON per organisation. For example, org code "ABC" is saved under
    /// "InstanceInfoForABC".
    /// </summary>
    void Instancedetail()
    {
        try
        {
            // Already-loaded instance data is reused; otherwise it is rebuilt from the cached JSON
            // string in the else branch.
            if (AppConstants.ApiUrl.InstanceInfoData != null)
            {
                try
                {
                    if (!string.IsNullOrEmpty(AppConstants.ApiUrl.InstanceInfoData.PrimaryColor))
                    {
                        // `Color.FromArgb` parses a hex string. A malformed value throws, which
                        // skips the remaining colours, but the preference write after the catch
                        // still runs.
                        Application.Current.Resources["primaryColor"] = Color.FromArgb(AppConstants.ApiUrl.InstanceInfoData.PrimaryColor);
                    }
                    else
                    {
                        // A missing colour stores an empty string under the resource key rather
                        // than a `Color`.
                        Application.Current.Resources["primaryColor"] = "";
                    }
                    if (!string.IsNullOrEmpty(AppConstants.ApiUrl.InstanceInfoData.SecondaryColor))
                    {
                        Application.Current.Resources["secondaryColor"] = Color.FromArgb(AppConstants.ApiUrl.InstanceInfoData.SecondaryColor);
                    }
                    else
                    {
                        Application.Current.Resources["secondaryColor"] = "";
                    }
                    if (!string.IsNullOrEmpty(AppConstants.ApiUrl.InstanceInfoData.TertiaryColor))
                    {
                        Application.Current.Resources["tertiaryColor"] = Color.FromArgb(AppConstants.ApiUrl.InstanceInfoData.TertiaryColor);
                    }
                    else
                    {
                        Application.Current.Resources["tertiaryColor"] = "";
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
                Preferences.Set("InstanceInfoFor" + AppConstants.preLoggedInOrgCode, AppConstants.instanceInfo);
            }
            else
            {
                // With no cached JSON (""), this yields null. The first colour access then throws
                // into the inner catch, and "" is still written to the preference.
                AppConstants.ApiUrl.InstanceInfoData = JsonConvert.DeserializeObject<Instance>(AppConstants.instanceInfo);
                try
                {
                    if (!string.IsNullOrEmpty(AppConstants.ApiUrl.InstanceInfoData.PrimaryColor))
                    {
                        Application.Current.Resources["primaryColor"] = Color.FromArgb(AppConstants.ApiUrl.InstanceInfoData.PrimaryColor);
                    }
                    else
                    {
                        Application.Current.Resources["primaryColor"] = "";
                    }
                    if (!string.IsNullOrEmpty(AppConstants.ApiUrl.InstanceInfoData.SecondaryColor))
                    {
                        Application.Current.Resources["secondaryColor"] = Color.FromArgb(AppConstants.ApiUrl.InstanceInfoData.SecondaryColor);
                    }
                    else
                    {
                        Application.Current.Resources["secondaryColor"] = "";
                    }
                    if (!string.IsNullOrEmpty(AppConstants.ApiUrl.InstanceInfoData.TertiaryColor))
                    {
                        Application.Current.Resources["tertiaryColor"] = Color.FromArgb(AppConstants.ApiUrl.InstanceInfoData.TertiaryColor);
                    }
                    else
                    {
                        Application.Current.Resources["tertiaryColor"] = "";
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
                Preferences.Set("InstanceInfoFor" + AppConstants.preLoggedInOrgCode, AppConstants.instanceInfo);
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    /// <summary>
    /// Copies cached preferences into static `AppConstants` and this page's properties. Each
    /// missing key defaults to "", so none of these values is left null.
    /// </summary>
    void localStorage()
    {
        try
        {
            // Stored as `preLoggedInOrgCode`, which is used as the suffix of the per-organisation
            // preference key written in `Instancedetail`.
            AppConstants.preLoggedInOrgCode = Preferences.Get("orgCode", "");
            AppConstants.instanceInfo = Preferences.Get(AppStrings.InstanceInfo, "");
            IsLoggedIn = Preferences.Get(AppStrings.IsLoggedIn, "");
            appInstanceData = Preferences.Get(AppStrings.InstanceInfo, "");
            userData = Preferences.Get(AppStrings.UserData, "");
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }
}
