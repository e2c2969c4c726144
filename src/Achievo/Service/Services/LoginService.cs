using Akavache;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.Service.IServices;
using ALNERIO.Achievo.Service.Services.Networking;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace ALNERIO.Achievo.Service.Services
{
    /// <summary>
    /// Sign-in, account and device calls. Reads follow the pattern of the other services: online,
    /// the reply text is cached under a fixed key and returned with its status; offline, the
    /// cached reply comes back as OK, which is what lets the last signed-in user sign in again
    /// without a connection (the login page checks the stored credentials first). Calls that
    /// change something on the server send nothing offline and answer 500 with an empty body.
    /// Any exception becomes 500 with an empty body.
    /// </summary>
    public class LoginService : ILogin
    {
        /// <summary>
        /// Looks up the instance of an organisation code. No instance is known yet, so the request
        /// goes to InstanceFetchURL through the shared client, without the environment key.
        /// </summary>
        public async Task<ServiceResponse> GetInstanceInfo(string AppCode)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    var requestUrl = AppConstants.ApiUrl.InstanceFetchURL + string.Format(AppConstants.ApiUrl.GetInstanceInfo, AppCode);
                    HttpResponseMessage response = await NetworkConnector._client.GetAsync(requestUrl);
                    string responseData = await response.Content.ReadAsStringAsync();

                    // Offline, the caller only goes on when the code equals the last code looked
                    // up, so one key is enough.
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        await BlobCache.UserAccount.InsertObject("GetInstanceInfo", responseData);
                    }
                    return new ServiceResponse(response.StatusCode, responseData);
                }
                else
                {
                    return await NetworkConnector.FetchCachedData("GetInstanceInfo", false, HttpStatusCode.OK);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
            }
        }

        /// <summary>
        /// Exchanges the refresh token for a new token pair. It goes through the sign-in POST, so a
        /// 401 here is not answered with another refresh. Offline nothing is sent.
        /// </summary>
        public async Task<ServiceResponse> AuthenticateAsyncWithRefreshToken(string refreshToken)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    var requestUri = new Uri(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.RefreshToken);
                    var requestContent = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        {"refresh_token", refreshToken }
                    });

                    var response = await NetworkConnector.CreatePostRequestForAuth(requestUri, requestContent);
                    string responseData = await response.Content.ReadAsStringAsync();
                    return new ServiceResponse(response.StatusCode, responseData);
                }
                else
                {
                    return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
            }
        }

        public async Task<ServiceResponse> GetSystemSettings()
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    HttpResponseMessage response = await NetworkConnector.CreateGetRequest(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.GetSystemSettings, AppConstants.bearerToken);
                    string responseData = await response.Content.ReadAsStringAsync();

                    await BlobCache.UserAccount.InsertObject("GetSystemSettings", responseData);
                    return new ServiceResponse(response.StatusCode, responseData);
                }
                else
                {
                    return await NetworkConnector.FetchCachedData("GetSystemSettings", false, HttpStatusCode.OK);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
            }
        }

        /// <summary>
        /// Password sign-in, and OTP sign-in when Settings.LoginMode is "Otp": then password holds
        /// the code and the reference of the code sent (Settings.ReferenceID) goes with it. A good
        /// answer is a BearerTokenResponse; a refused one is a 400 BadRequestResponse.
        /// </summary>
        public async Task<ServiceResponse> AuthenticateAsync(string username, string password)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    var requestUri = new Uri(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.Token);
                    var form = new Dictionary<string, string>
                    {
                        {"username", username },
                        {"password", password },
                        {"loginType", AppConstants.Settings.LoginType },
                        {"loginMode", AppConstants.Settings.LoginMode }
                    };
                    if (AppConstants.Settings.LoginMode == "Otp")
                    {
                        form.Add("referenceID", AppConstants.Settings.ReferenceID);
                    }

                    var response = await NetworkConnector.CreatePostRequestForAuth(requestUri, new FormUrlEncodedContent(form));
                    string responseData = await response.Content.ReadAsStringAsync();

                    // Only a granted token is kept for the offline sign-in; a refusal must not
                    // replace it.
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        await BlobCache.UserAccount.InsertObject("AuthenticateAsync", responseData);
                    }
                    return new ServiceResponse(response.StatusCode, responseData);
                }
                else
                {
                    return await NetworkConnector.FetchCachedData("AuthenticateAsync", false, HttpStatusCode.OK);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
            }
        }

        /// <summary>
        /// Finds the account of a username, email or mobile number (LoginType says which); the
        /// answer is AcctDetails, or a 400 ValidateErrorResponse.
        /// </summary>
        public async Task<ServiceResponse> GetUserAccountDetails(string LoginID, string LoginType)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    // The id is escaped: a mobile number may start with "+" and an email may hold
                    // one.
                    var requestUrl = AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + string.Format(AppConstants.ApiUrl.GetUserAccountDetails, Uri.EscapeDataString(LoginID ?? string.Empty), LoginType);
                    HttpResponseMessage response = await NetworkConnector.CreateGetRequest(requestUrl, AppConstants.bearerToken);
                    string responseData = await response.Content.ReadAsStringAsync();

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        await BlobCache.UserAccount.InsertObject("GetUserAccountDetails", responseData);
                    }
                    return new ServiceResponse(response.StatusCode, responseData);
                }
                else
                {
                    return await NetworkConnector.FetchCachedData("GetUserAccountDetails", false, HttpStatusCode.OK);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
            }
        }

        /// <summary>
        /// Sends a sign-in code to the account found by GetUserAccountDetails (Global.userdata.id);
        /// the answer is an OTPResponse with the reference of the code.
        /// </summary>
        public async Task<ServiceResponse> SendOTPAsync()
        {
            return await SendOTP(AppConstants.ApiUrl.SendOTP);
        }

        /// <summary>
        /// Sends an activation code to the account found by GetUserAccountDetails; the answer is an
        /// OTPResponse, or a 400 ValidateErrorResponse.
        /// </summary>
        public async Task<ServiceResponse> SendActivationOTPAsync()
        {
            return await SendOTP(AppConstants.ApiUrl.SendActivationOTP);
        }

        /// <summary>
        /// Posts the form {userId, type} to the given OTP path.
        /// </summary>
        private async Task<ServiceResponse> SendOTP(string path)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    var requestUri = new Uri(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + path);
                    var requestContent = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        {"userId", Global.userdata.id },
                        {"type", AppConstants.Settings.LoginType }
                    });

                    var response = await NetworkConnector.CreatePostRequest(requestUri, requestContent);
                    string responseData = await response.Content.ReadAsStringAsync();
                    return new ServiceResponse(response.StatusCode, responseData);
                }
                else
                {
                    return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
            }
        }

        /// <summary>
        /// Asks for a password reset message; 200 means it was accepted.
        /// </summary>
        public async Task<ServiceResponse> initiatePasswordResetLink(string username)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    var requestUri = new Uri(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.PasswordResetLink);
                    var requestContent = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        {"username", username }
                    });

                    var response = await NetworkConnector.CreatePostRequest(requestUri, requestContent);
                    string responseData = await response.Content.ReadAsStringAsync();
                    return new ServiceResponse(response.StatusCode, responseData);
                }
                else
                {
                    return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
            }
        }

        /// <summary>
        /// The signed-in user's UserData, fetched with the token given.
        /// </summary>
        public async Task<ServiceResponse> FetchProfileInfoAsync(string accessToken)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    HttpResponseMessage response = await NetworkConnector.CreateGetRequest(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.ProfileInfo, accessToken);
                    string responseData = await response.Content.ReadAsStringAsync();

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        await BlobCache.UserAccount.InsertObject("FetchProfileInfoAsync", responseData);
                    }
                    return new ServiceResponse(response.StatusCode, responseData);
                }
                else
                {
                    return await NetworkConnector.FetchCachedData("FetchProfileInfoAsync", false, HttpStatusCode.OK);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
            }
        }

        /// <summary>
        /// Records a sign-in (time, source, device) as JSON.
        /// </summary>
        public async Task<ServiceResponse> LoginActivityReport(LoginReport report, string bearerToken)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    var requestUri = new Uri(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.LoginActivityReport);
                    var content = new StringContent(JsonConvert.SerializeObject(report), System.Text.Encoding.UTF8, "application/json");

                    var response = await NetworkConnector.CreatePostRequest(requestUri, content, bearerToken);
                    string responseData = await response.Content.ReadAsStringAsync();
                    return new ServiceResponse(response.StatusCode, responseData);
                }
                else
                {
                    return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
            }
        }

        /// <summary>
        /// Fingerprint sign-in: the username and the encrypted device token instead of a password.
        /// Answers like AuthenticateAsync; offline, the last token granted here comes back.
        /// </summary>
        public async Task<ServiceResponse> AuthenticateusingFp(string username, string fptoken)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    var requestUri = new Uri(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.FingerprintToken);
                    var requestContent = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        {"username", username },
                        {"fptoken", fptoken }
                    });

                    var response = await NetworkConnector.CreatePostRequestForAuth(requestUri, requestContent);
                    string responseData = await response.Content.ReadAsStringAsync();

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        await BlobCache.UserAccount.InsertObject("AuthenticateusingFp", responseData);
                    }
                    return new ServiceResponse(response.StatusCode, responseData);
                }
                else
                {
                    return await NetworkConnector.FetchCachedData("AuthenticateusingFp", false, HttpStatusCode.OK);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
            }
        }

        public async Task<ServiceResponse> UpdateProfile(string PhoneNumber, string Firstname, string bearerToken)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    var requestUri = new Uri(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.UpdateProfile);
                    var requestContent = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        {"phoneNumber", PhoneNumber },
                        {"firstName", Firstname }
                    });

                    var response = await NetworkConnector.CreatePutRequest(requestUri, requestContent, bearerToken);
                    string responseData = await response.Content.ReadAsStringAsync();
                    return new ServiceResponse(response.StatusCode, responseData);
                }
                else
                {
                    return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
            }
        }

        /// <summary>
        /// Registers this device (UserDeviceInfo as JSON; DeviceID is the player id) with its
        /// fingerprint choice, "true" or "false".
        /// </summary>
        public async Task<ServiceResponse> CreatePlayerID(string userID, string DeviceID, string DeviceName, string DeviceMake, string OSVersion, string PlatformType, string IsFingerPrintEnabled)
        {
            return await SendDeviceInfo(false, userID, DeviceID, DeviceName, DeviceMake, OSVersion, PlatformType, IsFingerPrintEnabled);
        }

        /// <summary>
        /// The same fields as CreatePlayerID, put for a device already registered.
        /// </summary>
        public async Task<ServiceResponse> UpdatePlayerID(string userID, string DeviceID, string DeviceName, string DeviceMake, string OSVersion, string PlatformType, string isFingerPrintEnabled)
        {
            return await SendDeviceInfo(true, userID, DeviceID, DeviceName, DeviceMake, OSVersion, PlatformType, isFingerPrintEnabled);
        }

        /// <summary>
        /// Posts (or, with isUpdate, puts) the device registration as UserDeviceInfo JSON.
        /// </summary>
        private async Task<ServiceResponse> SendDeviceInfo(bool isUpdate, string userID, string DeviceID, string DeviceName, string DeviceMake, string OSVersion, string PlatformType, string isFingerPrintEnabled)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    var deviceInfo = new UserDeviceInfo
                    {
                        userId = userID,
                        playerId = DeviceID,
                        deviceName = DeviceName,
                        deviceMake = DeviceMake,
                        osVersion = OSVersion,
                        platformType = PlatformType,
                        isFingerPrintEnabled = string.Equals(isFingerPrintEnabled, "true", StringComparison.OrdinalIgnoreCase),
                        status = true
                    };
                    var content = new StringContent(JsonConvert.SerializeObject(deviceInfo), System.Text.Encoding.UTF8, "application/json");

                    HttpResponseMessage response;
                    if (isUpdate)
                    {
                        response = await NetworkConnector.CreatePutRequest(new Uri(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.UpdatePlayerID), content, AppConstants.bearerToken);
                    }
                    else
                    {
                        response = await NetworkConnector.CreatePostRequest(new Uri(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.CreatePlayerID), content, AppConstants.bearerToken);
                    }
                    string responseData = await response.Content.ReadAsStringAsync();
                    return new ServiceResponse(response.StatusCode, responseData);
                }
                else
                {
                    return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
            }
        }

        /// <summary>
        /// The store versions of the app (AppUpdate).
        /// </summary>
        public async Task<ServiceResponse> CheckAppUpdate()
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    HttpResponseMessage response = await NetworkConnector.CreateGetRequest(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.CheckAppUpdate, AppConstants.bearerToken);
                    string responseData = await response.Content.ReadAsStringAsync();

                    await BlobCache.UserAccount.InsertObject("CheckAppUpdate", responseData);
                    return new ServiceResponse(response.StatusCode, responseData);
                }
                else
                {
                    return await NetworkConnector.FetchCachedData("CheckAppUpdate");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
            }
        }

        /// <summary>
        /// Whether the signed-in user's PAN is verified (UserPanVerification).
        /// </summary>
        public async Task<ServiceResponse> GetUserPanVerifiaction()
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    HttpResponseMessage response = await NetworkConnector.CreateGetRequest(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.UserPanVerification, AppConstants.bearerToken);
                    string responseData = await response.Content.ReadAsStringAsync();

                    await BlobCache.UserAccount.InsertObject("GetUserPanVerifiaction", responseData);
                    return new ServiceResponse(response.StatusCode, responseData);
                }
                else
                {
                    return await NetworkConnector.FetchCachedData("GetUserPanVerifiaction");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
            }
        }
    }
}
