/*
 * Wraps four goal-quest API calls behind one pattern: check connectivity through NetworkConnector,
 * build the endpoint from the instance base URL plus a path template, send a GET or a form-encoded
 * POST with the bearer token, read the body as a string, store it in BlobCache.UserAccount, and
 * return the status code with the body. Offline, the three read methods replay the cached body
 * stored under the same key, while SetSelectedReward returns ServiceUnavailable. Every method
 * turns any exception into InternalServerError with an empty body.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Akavache;
using ALNERIO.Achievo.Constants;
using System.Reactive.Linq;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.Service.IServices;
using ALNERIO.Achievo.Service.Services.Networking;
using System.Collections.Generic;

namespace ALNERIO.Achievo.Service.Services
{
    public class GoalquestService : IGoalquestService
    {
        public async Task<ServiceResponse> GetGQData(string gqID)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    // The base URL and path are joined first, and the combined template then gets
                    // gqID, an empty string and the fixed culture "en-GB" as format arguments, in
                    // that order.
                    var endPoint = string.Format(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl
                        + AppConstants.ApiUrl.GetGoalQuestPage, gqID, "", "en-GB");
                    var response = await NetworkConnector.CreateGetRequest(endPoint, AppConstants.bearerToken);
                    string responseContent = await response.Content.ReadAsStringAsync();

                    // The body is cached whatever the status code, so an error response can later
                    // be replayed when offline. Each gqID is cached under its own key.
                    await BlobCache.UserAccount.InsertObject("GetGQData_" + gqID, responseContent);

                    return new ServiceResponse(response.StatusCode, responseContent);
                }
                else
                {
                    // The key must match the one written online exactly, or the replay misses the
                    // stored body.
                    return await NetworkConnector.FetchCachedData("GetGQData_" + gqID);
                }
            }
            catch (Exception)
            {
               // A failure anywhere, including the cache write after a successful request, ends
               // here, so a completed call can still report 500.
               return new ServiceResponse(HttpStatusCode.InternalServerError, "");
            }
        }

        public async Task<ServiceResponse> GetGoalQuestData(string GUID, string payload)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    // Unlike GetGQData, the culture comes from the current user's data. If that
                    // data is null, the resulting exception is caught below. A malformed URL makes
                    // the Uri constructor throw and also ends in the catch.
                    Uri endPoint = new Uri(string.Format(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl
                        + AppConstants.ApiUrl.GetHubPageComponents, GUID,
                        Models.Global.userdata.culture));

                    // The form encoder escapes the payload for the request body. The cache key,
                    // though, uses the raw payload: GUID "abc" with payload "x" gives
                    // "GetGoalQuestData_abc_x".
                    HttpContent content = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        {"item", payload}
                    });
                    var response = await NetworkConnector.CreatePostRequest(endPoint, content, AppConstants.bearerToken);
                    string responseContent = await response.Content.ReadAsStringAsync();

                    // Each GUID and payload pair is cached under its own key.
                    await BlobCache.UserAccount.InsertObject("GetGoalQuestData_" + GUID + "_" + payload, responseContent);

                    return new ServiceResponse(response.StatusCode, responseContent);
                }
                else
                {
                    return await NetworkConnector.FetchCachedData("GetGoalQuestData_" + GUID + "_" + payload);
                }
            }
            catch (Exception ex)
            {
                // Only this method writes the exception to the console before returning the error
                // response.
                System.Console.WriteLine(ex);

                return new ServiceResponse(HttpStatusCode.InternalServerError, "");
            }
        }

        public async Task<ServiceResponse> SetSelectedReward(string GQPageID, string TargetLevel)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    // No format arguments are used here; the page id and level travel in the form
                    // body instead.
                    Uri endPoint = new Uri(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl +
                        AppConstants.ApiUrl.SetSelectedReward);

                    HttpContent content = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        {"goalQuestPageId", GQPageID},{"targetLevel", TargetLevel}
                    });
                    var response = await NetworkConnector.CreatePostRequest(endPoint, content, AppConstants.bearerToken);
                    string responseContent = await response.Content.ReadAsStringAsync();

                    // The save response is cached under its own key. Offline, no request is sent
                    // and the reward is not saved, so the caller gets an error status.
                    await BlobCache.UserAccount.InsertObject("SetSelectedReward", responseContent);

                    // The cache key is fixed, so each save replaces the previously stored
                    // response.
                    return new ServiceResponse(response.StatusCode, responseContent);
                }
                else
                {
                    // ServiceUnavailable lets callers tell an offline attempt apart from the 500
                    // returned on an exception.
                    return new ServiceResponse(HttpStatusCode.ServiceUnavailable, "");
                }
            }
            catch (Exception)
            {
                return new ServiceResponse(HttpStatusCode.InternalServerError, "");
            }
        }

        public async Task<ServiceResponse> GetGQManagerView(string guid)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    // The template gets a single format argument, the guid, and no culture is
                    // passed.
                    var endPoint = string.Format(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl
                        + AppConstants.ApiUrl.GetGQManagerView, guid);
                    var response = await NetworkConnector.CreateGetRequest(endPoint, AppConstants.bearerToken);
                    string responseContent = await response.Content.ReadAsStringAsync();

                    // Each guid's manager view is cached under its own key.
                    await BlobCache.UserAccount.InsertObject("GetGQManagerView_" + guid, responseContent);

                    return new ServiceResponse(response.StatusCode, responseContent);
                }
                else
                {
                    return await NetworkConnector.FetchCachedData("GetGQManagerView_" + guid);
                }
            }
            catch (Exception)
            {
                return new ServiceResponse(HttpStatusCode.InternalServerError, "");
            }
        }
    }
}
