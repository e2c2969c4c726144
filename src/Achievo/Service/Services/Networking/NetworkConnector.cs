/*
 * Sends GET, DELETE, PUT and POST calls to the API and turns failures into status codes instead of
 * exceptions. It also has helpers for connectivity, navigation and the Akavache offline cache.
 * Each request method replaces the shared static client, then adds the environment header and,
 * when one is available, a bearer token. On a 401 the GET, DELETE, PUT and POST methods trade
 * AppConstants.refreshToken for a new token pair through App.loginService, store the pair and
 * retry once. FetchCachedData and CheckForOfflineData share the key-not-found marker string that
 * signals a cache miss.
 */
using Akavache;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.DependencyServices;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.Views;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Reactive.Linq;
using System.Security.Cryptography.X509Certificates;
using Application = Microsoft.Maui.Controls.Application;

namespace ALNERIO.Achievo.Service.Services.Networking
{
    public static class NetworkConnector
    {
        /// <summary>
        /// Every request method replaces this with a new instance at the start of each call, so its
        /// default headers hold only what the latest call set.
        /// </summary>
        public static HttpClient _client = new HttpClient();
        /// <summary>
        /// Sends a GET with the given token and, on a 401, refreshes the token pair once and
        /// repeats the request with the new access token. The second response is returned as it is.
        /// </summary>
        public static async Task<HttpResponseMessage> CreateGetRequest(string uri, string bearerToken)
        {
            try
            {
                _client = new HttpClient();
                HttpResponseMessage response = null;
                _client.DefaultRequestHeaders.Clear();
                try
                {
                    _client.DefaultRequestHeaders.Add(AppStrings.NexusEnvironmentKey,
                        AppConstants.ApiUrl.InstanceInfoData.EnvironmentKey);
                }
                catch (Exception ex)
                {
                    _ = ex;
                    // When adding the environment header throws, all stored secrets are wiped and
                    // the login page is pushed onto the current navigation stack.
                    SecureStorage.RemoveAll();

                    await Application.Current.MainPage.Navigation.PushAsync(new LoginPage());
                    response.StatusCode = HttpStatusCode.Unauthorized;
                }

                // A null or empty token leaves the Authorization header off entirely.
                if (!string.IsNullOrEmpty(bearerToken))
                {
                    _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppStrings.Bearer, bearerToken);
                }

                response = await _client.GetAsync(uri);

                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // The refresh token comes from the shared AppConstants field, which a
                    // successful refresh in any of these methods overwrites.
                    var authresponse = await App.loginService.AuthenticateAsyncWithRefreshToken(AppConstants.refreshToken);
                    // Only a 200 with non-null content counts as a successful refresh; any other
                    // reply falls to the else branch.
                    if (authresponse.Content != null && authresponse.StatusCode == HttpStatusCode.OK)
                    {
                        var token = JsonConvert.DeserializeObject<BearerTokenResponse>(authresponse.Content);
                        // The new token response is kept in secure storage, and the in-memory
                        // tokens are replaced before the retry.
                        await SecureStorage.SetAsync(AppStrings.TokenResponse, authresponse.Content);

                        AppConstants.bearerToken = token.AccessToken;
                        AppConstants.refreshToken = token.RefreshToken;
                        // The header must be replaced on this same client before the retry, or the
                        // second GET would carry the expired token again.
                        _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppStrings.Bearer, AppConstants.bearerToken);
                        
                        // Only one retry is made, so a second 401 goes back to the caller
                        // unchanged.
                        response = await _client.GetAsync(uri);
                    }
                    else
                    {

                        // After a failed refresh, secure storage and the in-memory access token
                        // are cleared. A fresh login page replaces the whole navigation stack, so
                        // the signed-in pages are discarded.
                        SecureStorage.RemoveAll();
                        AppConstants.bearerToken = string.Empty;
                        Application.Current.MainPage = new NavigationPage(new LoginPage());
                        response.StatusCode = HttpStatusCode.Unauthorized;
                    }
                }
                return response;
            }
            catch (Exception ex)
            {
                _ = ex;
                // Network errors, timeouts and exceptions thrown during the refresh all end here
                // as a new 500 response, so callers must check the status before using the
                // content.
                return new HttpResponseMessage(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Follows the same token flow as the GET method. On a failed refresh, however, it only
        /// keeps the 401 status: storage is not cleared and no navigation happens.
        /// </summary>
        public static async Task<HttpResponseMessage> CreateDeleteRequest(string uri, string bearerToken)
        {
            try
            {
                _client = new HttpClient();
                _client.DefaultRequestHeaders.Clear();
                // The environment header is added outside any inner try, so a failure here goes
                // straight to the outer catch and becomes a 500.
                _client.DefaultRequestHeaders.Add(AppStrings.NexusEnvironmentKey,
               AppConstants.ApiUrl.InstanceInfoData.EnvironmentKey);
                if (!string.IsNullOrEmpty(bearerToken))
                {
                    _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppStrings.Bearer, bearerToken);
                }
                var response = await _client.DeleteAsync(uri);
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    var authresponse = await App.loginService.AuthenticateAsyncWithRefreshToken(AppConstants.refreshToken);
                    if (authresponse.Content != null && authresponse.StatusCode == HttpStatusCode.OK)
                    {
                        var token = JsonConvert.DeserializeObject<BearerTokenResponse>(authresponse.Content);
                        await SecureStorage.SetAsync(AppStrings.TokenResponse, authresponse.Content);
                        AppConstants.bearerToken = token.AccessToken;
                        AppConstants.refreshToken = token.RefreshToken;

                        _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppStrings.Bearer, AppConstants.bearerToken);
                        response = await _client.DeleteAsync(uri);
                    }
                    else
                    {
                        response.StatusCode = HttpStatusCode.Unauthorized;
                    }
                }
                return response;

            }
            catch (Exception ex)
            {
                _ = ex;
                return new HttpResponseMessage(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Sends a PUT with the Authorization header taken from the shared
        /// AppConstants.bearerToken, so a token refreshed by any earlier call is used.
        /// </summary>
        public static async Task<HttpResponseMessage> CreatePutRequest(Uri uri, HttpContent data, string bearerToken = null)
        {
            try
            {
                _client = new HttpClient();
                // Two minutes replaces HttpClient's 100-second default; a request that runs longer
                // throws and comes back as a 500.
                _client.Timeout = TimeSpan.FromMinutes(2);
                HttpResponseMessage response = new HttpResponseMessage();
                _client.DefaultRequestHeaders.Clear();
                // An absolute uri overrides BaseAddress, such as the ones SecurityQuestion builds
                // from ApiInstanceUrl plus an endpoint. Only a relative uri is resolved against
                // BaseAddress.
                _client.BaseAddress = new Uri(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl);
                _client.DefaultRequestHeaders.Add(AppStrings.NexusEnvironmentKey,
                    AppConstants.ApiUrl.InstanceInfoData.EnvironmentKey);

                if (!String.IsNullOrEmpty(AppConstants.bearerToken))
                {
                    _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppStrings.Bearer, AppConstants.bearerToken);
                }
                response = await _client.PutAsync(uri, data);
                if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    var authresponse = await App.loginService.AuthenticateAsyncWithRefreshToken(AppConstants.refreshToken);
                    if (authresponse.Content != null && authresponse.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var token = JsonConvert.DeserializeObject<BearerTokenResponse>(authresponse.Content);
                        await SecureStorage.SetAsync(AppStrings.TokenResponse, authresponse.Content);
                        AppConstants.bearerToken = token.AccessToken;
                        AppConstants.refreshToken = token.RefreshToken;
                        _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppStrings.Bearer, AppConstants.bearerToken);
                        response = await _client.PutAsync(uri, data);
                    }
                    else
                    {
                        // After a failed refresh the user sees a session-timeout toast, stored
                        // secrets are wiped and a new login page becomes the root.
                        DependencyService.Get<IToast>().ShowToastMsg("Session Timed Out");
                        SecureStorage.RemoveAll();
                        Application.Current.MainPage = new NavigationPage(new LoginPage());
                        response.StatusCode = HttpStatusCode.Unauthorized;
                    }
                }

                return response;
            }
            catch (Exception ex)
            {
                _ = ex;
                return new HttpResponseMessage(System.Net.HttpStatusCode.InternalServerError);
            }
        }


        /// <summary>
        /// Works like CreatePutRequest but sends a POST, with the same timeout, token source and
        /// refresh-and-retry handling.
        /// </summary>
        public static async Task<HttpResponseMessage> CreatePostRequest(Uri uri, HttpContent data, string bearerToken = null)
        {
            try
            {
                _client = new HttpClient();
                _client.Timeout = TimeSpan.FromMinutes(2);
                HttpResponseMessage response = new HttpResponseMessage();
                _client.DefaultRequestHeaders.Clear();
                _client.BaseAddress = new Uri(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl);
                _client.DefaultRequestHeaders.Add(AppStrings.NexusEnvironmentKey,
                    AppConstants.ApiUrl.NexusEnvironmentKey);

                if (!String.IsNullOrEmpty(AppConstants.bearerToken))
                {
                    _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppStrings.Bearer, AppConstants.bearerToken);
                }
                response = await _client.PostAsync(uri, data);
                if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    var authresponse = await App.loginService.AuthenticateAsyncWithRefreshToken(AppConstants.refreshToken);
                    if (authresponse.Content != null && authresponse.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var token = JsonConvert.DeserializeObject<BearerTokenResponse>(authresponse.Content);
                        await SecureStorage.SetAsync(AppStrings.TokenResponse, authresponse.Content);
                        AppConstants.bearerToken = token.AccessToken;
                        AppConstants.refreshToken = token.RefreshToken;
                        _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppStrings.Bearer, AppConstants.bearerToken);
                        response = await _client.PostAsync(uri, data);
                    }
                    else
                    {
                        DependencyService.Get<IToast>().ShowToastMsg("Session Timed Out");
                        SecureStorage.RemoveAll();
                        Application.Current.MainPage = new NavigationPage(new LoginPage());
                        response.StatusCode = HttpStatusCode.Unauthorized;
                    }
                }
                return response;
            }
            catch (Exception ex)
            {
                _ = ex;
                return new HttpResponseMessage(System.Net.HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Sends a POST without the refresh step: any 401 ends the session at once with the toast,
        /// a storage wipe and the login page as root. The 401 is then returned.
        /// </summary>
        public static async Task<HttpResponseMessage> CreatePostRequestForAuth(Uri uri, HttpContent data, string bearerToken = null)
        {
            try
            {
                _client = new HttpClient();
                _client.Timeout = TimeSpan.FromMinutes(2);
                HttpResponseMessage response = new HttpResponseMessage();
                _client.DefaultRequestHeaders.Clear();
                _client.BaseAddress = new Uri(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl);
                _client.DefaultRequestHeaders.Add(AppStrings.NexusEnvironmentKey,
                   AppConstants.ApiUrl.InstanceInfoData.EnvironmentKey);

                if (!String.IsNullOrEmpty(AppConstants.bearerToken))
                {
                    _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppStrings.Bearer, AppConstants.bearerToken);
                }
                response = await _client.PostAsync(uri, data);

                if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    DependencyService.Get<IToast>().ShowToastMsg("Session Timed Out");
                    SecureStorage.RemoveAll();
                    Application.Current.MainPage = new NavigationPage(new LoginPage());
                    response.StatusCode = HttpStatusCode.Unauthorized;
                }

                return response;
            }
            catch (Exception ex)
            {
                _ = ex;
                return new HttpResponseMessage(System.Net.HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Returns true only when MAUI reports internet access. Local, ConstrainedInternet, None
        /// and Unknown all give false, as does any exception while reading the state.
        /// </summary>
        public static bool CheckInternetConnectivity()
        {
            try
            {
                var current = Connectivity.NetworkAccess;

                if (current == NetworkAccess.Internet)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                _ = ex;
                return false;
            }
        }

        /// <summary>
        /// Queues the pop on the UI thread and returns at once, so the caller cannot await the
        /// navigation or see it finish.
        /// </summary>
        public static void NavigateToPreviousPage()
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await Application.Current.MainPage.Navigation.PopAsync();
            });
        }

        /// <summary>
        /// Also stores the current access state in AppConstants.NetworkStatus as a side effect.
        /// Example: with NetworkAccess.None and str equal to the cache-miss marker the result is
        /// true, while the same str with internet access gives false.
        /// </summary>
        public static bool CheckForOfflineData(string str)
        {
            AppConstants.NetworkStatus = Connectivity.NetworkAccess;
            if (AppConstants.NetworkStatus != NetworkAccess.Internet && str != null && str == "OfflineData_KeyNotFoundError")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Checks for logged in data which stored for offline access.
        /// </summary>
        public static async Task<string> CheckPreloggedInData(string LocalID)
        {
            try
            {
                string stringResult = "";
                // A lookup that throws (for example on a missing key) and an empty cached value
                // both give an empty string, so callers cannot tell a miss from a stored empty
                // value.
                try
                {
                    string response = await BlobCache.UserAccount.GetObject<string>(LocalID);
                    if (!string.IsNullOrEmpty(response))
                    {
                        stringResult = response;
                    }
                    return stringResult;
                }
                catch (Exception)
                {
                    return stringResult = "";
                }

            }
            catch (System.Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Fetches the cached data stored for the method stored under localID
        /// </summary>
        public static async Task<ServiceResponse> FetchCachedData(string LocalID, bool canBeReDirected = false, HttpStatusCode statusCode = HttpStatusCode.NotFound)
        {

            try
            {
                string cachedResponse = "";
                try
                {
                    // Awaiting the Akavache observable yields its single value or rethrows its
                    // error, so a missing key arrives in the catch below.
                    cachedResponse = await BlobCache.UserAccount.GetObject<string>(LocalID);
                }
                catch (Exception)
                {
                    // CheckForOfflineData matches this marker body to detect a cache miss while
                    // offline.
                    return new ServiceResponse(HttpStatusCode.BadRequest, "OfflineData_KeyNotFoundError");
                }
                // On a hit the response carries the status the caller chose, NotFound by default,
                // with the cached string as its body.
                return new ServiceResponse(statusCode, cachedResponse);

            }
            catch (System.Exception)
            {
                return new ServiceResponse(HttpStatusCode.BadRequest, "");
            }

        }
    }
}
