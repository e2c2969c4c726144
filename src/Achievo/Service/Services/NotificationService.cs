/*
 * Wraps the notification endpoints of the configured API instance and returns each result as a
 * ServiceResponse holding an HTTP status code and the raw body text. Most methods first ask
 * NetworkConnector whether the device is online. When it is, they send a GET, PUT, DELETE or POST,
 * and the read and delete calls store the body string in Akavache's UserAccount cache under a
 * fixed or per-id key. When offline, the read calls return what FetchCachedData yields for a key.
 * The class keeps no state of its own between calls; it relies on the static NetworkConnector, the
 * AppConstants settings and the global user data.
 */
using Akavache;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.Service.Services.Networking;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;

namespace ALNERIO.Achievo.Service.Services
{
    public class NotificationService : IServices.INotificationService
    {
        private readonly HttpClient _httpClient;

        public async Task<ServiceResponse> GetAllNotifications(string numberOfRecords)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    // The URL is the instance base URL joined with the NotificationMessages format
                    // string, which takes numberOfRecords as its first argument.
                    HttpResponseMessage response = await NetworkConnector.CreateGetRequest(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + string.Format(AppConstants.ApiUrl.NotificationMessages, numberOfRecords), AppConstants.bearerToken);
                    string data = await response.Content.ReadAsStringAsync();
                    // The body is cached whatever the status code. The key "GetAllNotifications"
                    // matches the offline lookup below, so offline callers get the last body
                    // fetched here.
                    await BlobCache.UserAccount.InsertObject("GetAllNotifications", data).GetAwaiter();
                    return new ServiceResponse(response.StatusCode, data);
                }
                else
                {
                    return await NetworkConnector.FetchCachedData("GetAllNotifications", false);
                }
            }
            catch (Exception ex)
            {
                // Any exception in the try block becomes a 500 with an empty body. This includes a
                // failed request, a failed body read or a failed cache write.
                return new ServiceResponse(HttpStatusCode.InternalServerError, "");
            }
        }

        public async Task<ServiceResponse> NotificationStauts(string notificationId)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    // The status is fixed at true, so the form always sends status=True, because
                    // bool.ToString gives "True".
                    bool status = true;
                    var requestUrl = new Uri(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + string.Format(AppConstants.ApiUrl.NotificationStatus, notificationId));
                    var formContent = new FormUrlEncodedContent(new Dictionary<string, string>()
                    {
                        { "status", status.ToString()},
                    });

                    HttpResponseMessage response = await NetworkConnector.CreatePutRequest(requestUrl, formContent);
                    // If the response has no content, a 500 is returned instead of reading a body.
                    if (response.Content == null)
                    {
                        return new ServiceResponse(HttpStatusCode.InternalServerError, "");
                    }

                    string data = await response.Content.ReadAsStringAsync();
                    return new ServiceResponse(response.StatusCode, data);
                }
                else
                {
                    // Offline, this call returns 505 with an empty body rather than cached data,
                    // so callers can recognise the offline case by that code.
                    return new ServiceResponse(HttpStatusCode.HttpVersionNotSupported, "");
                }
            }
            catch (Exception ex)
            {
                return new ServiceResponse(HttpStatusCode.InternalServerError, "");
            }
        }

        public async Task<ServiceResponse> NotificationDelete(string notificationId)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    HttpResponseMessage response = await NetworkConnector.CreateDeleteRequest(
                        AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl +
                        string.Format(AppConstants.ApiUrl.NotificationDelete, notificationId), AppConstants.bearerToken);
                    var data = await response.Content.ReadAsStringAsync();

                    // The key carries the notification id directly, for example id 42 gives
                    // "NotificationDelete42".
                    await BlobCache.UserAccount
                        .InsertObject($"NotificationDelete{notificationId}", data)
                        .GetAwaiter();
                    return new ServiceResponse(response.StatusCode, data);
                }
                else
                {
                    return await NetworkConnector.FetchCachedData("NotificationDelete");
                }
            }
            catch (Exception ex)
            {
                return new ServiceResponse(HttpStatusCode.InternalServerError, "");
            }
        }

        public async Task<ServiceResponse> GetNotificationDetail(string notificationId)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    HttpResponseMessage response =
                        await NetworkConnector.CreateGetRequest(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl +
                                                                string.Format(
                                                                    AppConstants.ApiUrl.NotificationMessageDetail,
                                                                    notificationId), AppConstants.bearerToken);
                    string data = await response.Content.ReadAsStringAsync();
                    await BlobCache.UserAccount.InsertObject($"GetNotificationDetail_{notificationId}", data).GetAwaiter();
                    return new ServiceResponse(response.StatusCode, data);
                }
                else
                {
                    return await NetworkConnector.FetchCachedData($"GetNotificationDetail_{notificationId}");
                }
            }
            catch (Exception ex)
            {
                return new ServiceResponse(HttpStatusCode.InternalServerError, "");
            }
        }

        public async Task<ServiceResponse> GetNotificationPreferencesAsync(string key, bool email, bool sms, bool mobilePush)
        {
            // This method has no try/catch, so request, read and cache exceptions reach the caller
            // instead of becoming a 500.
            if (NetworkConnector.CheckInternetConnectivity())
            {
                string requestUrl = AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.GetNotificationPrefference;
                // The arguments are passed to string.Format in the order key, email, sms,
                // mobilePush. The bool values are written as True or False.
                requestUrl = string.Format(requestUrl, key, email, sms, mobilePush, AppConstants.ApiUrl.GetNotificationPrefference);

                // This call goes straight to NetworkConnector's shared _client and is given no
                // bearer token argument.
                HttpResponseMessage response = await NetworkConnector._client.GetAsync(requestUrl);
                string data = await response.Content.ReadAsStringAsync();
                await BlobCache.UserAccount.InsertObject("GetNotificationPrefference", data).GetAwaiter();
                return new ServiceResponse(response.StatusCode, data);
            }
            else
            {
                return await NetworkConnector.FetchCachedData("GetNotificationPrefference");
            }
        }
        public async Task<ServiceResponse> UpdateNotificationPreferenceAsync(string type, string categoryType, bool optInStatus)
        {
            var requestUrl = new Uri(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.UpdateNotificationPrefference);
            var dictionary = new Dictionary<string, string>();
            // The form's type value comes from the global NotificationPreferrenceType setting. Any
            // value other than "email" or "sms", including null, maps to "mobilePush".
            if (AppConstants.Settings.NotificationPreferrenceType == "email")
            {
                dictionary.Add("type", "email");
            }
            else if (AppConstants.Settings.NotificationPreferrenceType == "sms")
            {
                dictionary.Add("type", "sms");
            }
            else
            {
                dictionary.Add("type", "mobilePush");
            }

            // Models.Global.userdata must already be set, or reading its id throws.
            dictionary.Add("userId", Models.Global.userdata.id);
            dictionary.Add("optInStatus", optInStatus.ToString());

            var formContent = new FormUrlEncodedContent(dictionary);
            // There is no connectivity check, caching or exception handling here. The POST's
            // status code and body are returned unchanged.
            var postResponse = await NetworkConnector._client.PostAsync(requestUrl, formContent);
            var postContent = await postResponse.Content.ReadAsStringAsync();
            return new ServiceResponse(postResponse.StatusCode, postContent);
        }
    }
}
