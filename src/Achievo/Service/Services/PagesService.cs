using Akavache;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.Service.IServices;
using ALNERIO.Achievo.Service.Services.Networking;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace ALNERIO.Achievo.Service.Services
{
    /// <summary>
    /// Data for the home, hub, profile and points pages. Online, each read caches the reply text
    /// under its key and returns it with the server's status; offline, the cached reply comes
    /// back as OK, or BadRequest with the "OfflineData_KeyNotFoundError" marker that
    /// NetworkConnector.CheckForOfflineData looks for when nothing was cached. Any exception
    /// becomes 500 with an empty body.
    /// </summary>
    public class PagesService : IPages
    {
        /// <summary>
        /// The signed-in user's PointsSummary.
        /// </summary>
        public async Task<ServiceResponse> FetchPoints(string bearerToken)
        {
            return await GetAndCache(AppConstants.ApiUrl.FetchPoints, bearerToken, "FetchPoints");
        }

        /// <summary>
        /// A hub page with its components. The id may be a menu url; only its last path segment is
        /// the page id, as in HubService.GetHubDataAsync.
        /// </summary>
        public async Task<ServiceResponse> GetHubPIndividualComponents(string bearerToken, string HubPageID, bool showCachedData = false)
        {
            try
            {
                if (!string.IsNullOrEmpty(HubPageID) && HubPageID.LastIndexOf('/') >= 0 && HubPageID.LastIndexOf('/') < HubPageID.Length - 1)
                {
                    HubPageID = HubPageID.Substring(HubPageID.LastIndexOf('/') + 1);
                }
                string cacheKey = "GetHubPageData_" + HubPageID;
                if (showCachedData)
                {
                    string cachedData = await NetworkConnector.CheckPreloggedInData(cacheKey);
                    if (!string.IsNullOrEmpty(cachedData))
                    {
                        return new ServiceResponse(HttpStatusCode.OK, cachedData);
                    }
                }
                string path = string.Format(AppConstants.ApiUrl.HubDataServicePath, HubPageID, Global.userdata.culture);
                return await GetAndCache(path, bearerToken, cacheKey);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
            }
        }

        /// <summary>
        /// One hub item's data: the item JSON is posted as the form field "item".
        /// </summary>
        public async Task<ServiceResponse> GetHubPageComponent(string bearerToken, string ItemID, string jsonBody)
        {
            return await PostHubItem(bearerToken, ItemID, jsonBody, "GetHubPageComponent_" + ItemID);
        }

        /// <summary>
        /// One hub component's data (promotion, cms, league...), for the selected item's id with
        /// the item JSON as payload. When showCachedData is set and a copy is cached, that copy is
        /// returned without asking the server.
        /// </summary>
        public async Task<ServiceResponse> GetHubPIndividualComponents(string bearerToken, string GUID, string payload, bool showCachedData = false)
        {
            try
            {
                string cacheKey = "GetHubPIndividualComponents_" + GUID;
                if (showCachedData)
                {
                    string cachedData = await NetworkConnector.CheckPreloggedInData(cacheKey);
                    if (!string.IsNullOrEmpty(cachedData))
                    {
                        return new ServiceResponse(HttpStatusCode.OK, cachedData);
                    }
                }
                return await PostHubItem(bearerToken, GUID, payload, cacheKey);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
            }
        }

        /// <summary>
        /// A league's standings (LeagueHub).
        /// </summary>
        public async Task<ServiceResponse> GetLeagueComponents(string bearerToken, string GUID)
        {
            try
            {
                string path = string.Format(AppConstants.ApiUrl.GetLeagueComponents, GUID, Global.userdata.culture);
                return await GetAndCache(path, bearerToken, "GetLeagueComponents_" + GUID);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
            }
        }

        /// <summary>
        /// The catalogue items redeemed most often. The home page checks the "GetMostRedeemedProducts"
        /// key to know whether the rewards tab can be shown offline.
        /// </summary>
        public async Task<ServiceResponse> GetMostRedeemedProducts(string bearerToken, string numberOfItems)
        {
            return await GetAndCache(string.Format(AppConstants.ApiUrl.GetMostRedeemedProducts, numberOfItems), bearerToken, "GetMostRedeemedProducts");
        }

        /// <summary>
        /// Another user's picture, {profileImage} as a data URI or "".
        /// </summary>
        public async Task<ServiceResponse> GetUserProfilePic(string bearerToken, string UserId)
        {
            return await GetAndCache(string.Format(AppConstants.ApiUrl.GetUserProfilePic, UserId), bearerToken, "GetUserProfilePic_" + UserId);
        }

        /// <summary>
        /// The articles of a message page, in the user's culture.
        /// </summary>
        public async Task<ServiceResponse> GetMessagePageArticle(string bearerToken, string messagePageID)
        {
            try
            {
                string path = string.Format(AppConstants.ApiUrl.GetMessagePageArticle, messagePageID, Global.userdata.culture);
                return await GetAndCache(path, bearerToken, "GetMessagePageArticle_" + messagePageID);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
            }
        }

        public async Task<ServiceResponse> GetConfig(string bearerToken)
        {
            return await GetAndCache(AppConstants.ApiUrl.Config, bearerToken, "GetConfig");
        }

        /// <summary>
        /// The signed-in user's picture, {profileImage} as a data URI or "".
        /// </summary>
        public async Task<ServiceResponse> GetUserProfilePicture()
        {
            return await GetAndCache(AppConstants.ApiUrl.GetUserProfilePicture, AppConstants.bearerToken, "GetUserProfilePicture");
        }

        /// <summary>
        /// Replaces the signed-in user's picture: the image bytes are the request body. Offline
        /// nothing is sent.
        /// </summary>
        public async Task<ServiceResponse> ManageUserProfilepic(byte[] ImageData)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    var requestUri = new Uri(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.ManageUserProfilePic);
                    var content = new ByteArrayContent(ImageData ?? new byte[0]);
                    content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");

                    var response = await NetworkConnector.CreatePostRequest(requestUri, content, AppConstants.bearerToken);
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
        /// The id of the current promotion.
        /// </summary>
        public async Task<ServiceResponse> GetPromotionID()
        {
            return await GetAndCache(AppConstants.ApiUrl.GetPromotionID, AppConstants.bearerToken, "GetPromotionID");
        }

        /// <summary>
        /// Points earned between FromDate and ToDate (optionally for one promotion). Only the
        /// unfiltered statement is cached; offline, a filtered request gets that copy too.
        /// </summary>
        public async Task<ServiceResponse> GetEarnedPointStatement(bool isFilter, string FromDate, string ToDate, string promotionId)
        {
            return await GetPointStatement(AppConstants.ApiUrl.GetEarnedPointStatement, "GetEarnedPointStatement", isFilter, FromDate, ToDate, promotionId);
        }

        /// <summary>
        /// Points redeemed, as GetEarnedPointStatement.
        /// </summary>
        public async Task<ServiceResponse> GetRedeemedPointStatement(bool isFilter, string FromDate, string ToDate, string promotionId)
        {
            return await GetPointStatement(AppConstants.ApiUrl.GetRedeemedPointStatement, "GetRedeemedPointStatement", isFilter, FromDate, ToDate, promotionId);
        }

        private async Task<ServiceResponse> GetPointStatement(string template, string cacheKey, bool isFilter, string FromDate, string ToDate, string promotionId)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    var path = AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + string.Format(template, FromDate, ToDate, promotionId);
                    HttpResponseMessage response = await NetworkConnector.CreateGetRequest(path, AppConstants.bearerToken);
                    string responseData = await response.Content.ReadAsStringAsync();

                    if (!isFilter)
                    {
                        await BlobCache.UserAccount.InsertObject(cacheKey, responseData);
                    }
                    return new ServiceResponse(response.StatusCode, responseData);
                }
                else
                {
                    return await NetworkConnector.FetchCachedData(cacheKey, false, HttpStatusCode.OK);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
            }
        }

        /// <summary>
        /// Posts the hub item JSON as the form field "item" to GetHubPageComponents for the id, in
        /// the user's culture, and caches the reply under cacheKey.
        /// </summary>
        private async Task<ServiceResponse> PostHubItem(string bearerToken, string id, string item, string cacheKey)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    Uri endPoint = new Uri(string.Format(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.GetHubPageComponents, id, Global.userdata.culture));
                    HttpContent content = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        {"item", item}
                    });
                    var response = await NetworkConnector.CreatePostRequest(endPoint, content, bearerToken);
                    string responseData = await response.Content.ReadAsStringAsync();

                    await BlobCache.UserAccount.InsertObject(cacheKey, responseData);
                    return new ServiceResponse(response.StatusCode, responseData);
                }
                else
                {
                    return await NetworkConnector.FetchCachedData(cacheKey, false, HttpStatusCode.OK);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
            }
        }

        /// <summary>
        /// GETs the instance's base URL + path with the token given and caches the reply under
        /// cacheKey; offline the cached reply comes back as OK.
        /// </summary>
        private async Task<ServiceResponse> GetAndCache(string path, string bearerToken, string cacheKey)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    HttpResponseMessage response = await NetworkConnector.CreateGetRequest(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + path, bearerToken);
                    string responseData = await response.Content.ReadAsStringAsync();

                    await BlobCache.UserAccount.InsertObject(cacheKey, responseData);
                    return new ServiceResponse(response.StatusCode, responseData);
                }
                else
                {
                    return await NetworkConnector.FetchCachedData(cacheKey, false, HttpStatusCode.OK);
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
