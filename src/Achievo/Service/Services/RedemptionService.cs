/*
 * Fetches redemption, menu, experience-catalogue and threshold or promotion data from the current
 * instance's API and hands back the status code and raw body as a ServiceResponse. The first three
 * methods fill the shared static AppConstants.ApiUrl.InstanceInfoData from JSON in SecureStorage
 * when it is null, then append a path constant to its ApiInstanceUrl. The last four never fill it,
 * so one of the first three (or other code) must have set it first; otherwise the access throws
 * and their catch returns InternalServerError. Those four also write each online response body to
 * Akavache's UserAccount cache and, when offline, return the body cached under the same key.
 */
using System.Net;
using System.Net.Http;
using System.Reactive.Linq;
using Akavache;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.Service.Services.Networking;
using ALNERIO.Achievo.Service.IServices;
using Newtonsoft.Json;
using HtmlAgilityPack;
using Microsoft.Maui.Storage;

namespace ALNERIO.Achievo.Service.Services { 
	public class RedemptionService : IRedemptionService
	{
        /// <summary>
        /// Returns the body from the instance's redeem-points endpoint with the server's status
        /// code, whether or not the request succeeded.
        /// </summary>
        public async Task<ServiceResponse> GetRedemptionCatalogURL()
        {
            // Storage is read on every call, but the value is used only when the static
            // InstanceInfoData below is still null.
            string instanceData = await SecureStorage.GetAsync(AppStrings.InstanceInfo);

            // InstanceInfoData is static, so once any method sets it, every later call in the app
            // reuses that instance until something resets it.
            if (AppConstants.ApiUrl.InstanceInfoData == null)
            {
                AppConstants.ApiUrl.InstanceInfoData = JsonConvert.DeserializeObject<Instance>(instanceData);

            }

            // Plain concatenation with no separator added, so the path constant must join
            // correctly onto ApiInstanceUrl as stored.
            var fullPath = AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.RedeemPointsTemplate;

            HttpResponseMessage response = await NetworkConnector.CreateGetRequest(fullPath, AppConstants.bearerToken);

            // Only a null Content is turned into a 500 with an empty body; any other status,
            // including errors, passes through with its body.
            if (response.Content is null)
            {
                return new ServiceResponse(HttpStatusCode.InternalServerError, "");
            }

            var responseString = await response.Content.ReadAsStringAsync();
            return new ServiceResponse(response.StatusCode, responseString);
        }

        /// <summary>
        /// Same flow as GetRedemptionCatalogURL, aimed at the global-menu path.
        /// </summary>
        public async Task<ServiceResponse> GetGlobalMenu()
        {
            string instanceData = await SecureStorage.GetAsync(AppStrings.InstanceInfo);

            if (AppConstants.ApiUrl.InstanceInfoData == null)
            {
                AppConstants.ApiUrl.InstanceInfoData = JsonConvert.DeserializeObject<Instance>(instanceData);

            }

            var fullpath = AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.GlobalMenu;

            HttpResponseMessage response = await NetworkConnector.CreateGetRequest(fullpath, AppConstants.bearerToken);

            if (response.Content is null)
            {
                return new ServiceResponse(HttpStatusCode.InternalServerError, "");
            }

            var responseString = await response.Content.ReadAsStringAsync();
            return new ServiceResponse(response.StatusCode, responseString);
        }
    
        /// <summary>
        /// Same flow as GetRedemptionCatalogURL, aimed at the experience-catalogue path.
        /// </summary>
        public async Task<ServiceResponse> GetExperienceCatalogURL()
        {
            string instanceData = await SecureStorage.GetAsync(AppStrings.InstanceInfo);

            if (AppConstants.ApiUrl.InstanceInfoData == null)
            {
                AppConstants.ApiUrl.InstanceInfoData = JsonConvert.DeserializeObject<Instance>(instanceData);

            }

            var fullPath = AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.experienceCatalogueSSO;

            HttpResponseMessage response = await NetworkConnector.CreateGetRequest(fullPath, AppConstants.bearerToken);

            if (response.Content is null)
            {
                return new ServiceResponse(HttpStatusCode.InternalServerError, "");
            }

            var responseString = await response.Content.ReadAsStringAsync();
            return new ServiceResponse(response.StatusCode, responseString);
        }

        /// <summary>
        /// With a connection, fetches a threshold page by Id and caches its body; without one,
        /// answers from the cache under the key "GetThresholdPageDetail" followed by Id.
        /// </summary>
        public async Task<ServiceResponse> GetThresholdPageDetail(string Id)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    // string.Format runs on base URL plus template, so Id fills the template's
                    // placeholder; for example, a template ending in "pages/{0}" with Id "42"
                    // gives a URL ending in "pages/42".
                    var fullPath = string.Format(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl +AppConstants.ApiUrl.GetThresholdAwardPages, Id);
                    HttpResponseMessage response = await NetworkConnector.CreateGetRequest(fullPath, AppConstants.bearerToken);
                    var responseString = await response.Content.ReadAsStringAsync();
                    // The body is stored whatever the status code, replacing any earlier entry
                    // under the same key, so the offline path returns the most recent online
                    // response.
                    await BlobCache.UserAccount.InsertObject("GetThresholdPageDetail" + Id, responseString);
                    return new ServiceResponse(response.StatusCode, responseString);
                }
                else
                {
                    // The offline result always carries status OK, whatever status the cached body
                    // first arrived with.
                    return await NetworkConnector.FetchCachedData("GetThresholdPageDetail" + Id, false, HttpStatusCode.OK);
                }
            }

            catch (Exception ex)
            {
                // Any failure, including a null InstanceInfoData, a failed request or a cache
                // error, is written to the console and becomes a 500 with an empty body.
                Console.WriteLine(ex);
                return new ServiceResponse(HttpStatusCode.InternalServerError, "");
            }
        }

        /// <summary>
        /// Same online, cache and offline pattern as GetThresholdPageDetail, for the promotion-hub
        /// path, cached under "GetPromotionUpdate" followed by promotionId.
        /// </summary>
        public async Task<ServiceResponse> GetPromotionUpdate(string promotionId)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    var fullPath = string.Format(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.GetPromotionHub, promotionId);
                    HttpResponseMessage response = await NetworkConnector.CreateGetRequest(fullPath, AppConstants.bearerToken);
                    var responseString = await response.Content.ReadAsStringAsync();
                    await BlobCache.UserAccount.InsertObject("GetPromotionUpdate" + promotionId, responseString);
                    return new ServiceResponse(response.StatusCode, responseString);
                }
                else
                {
                    return await NetworkConnector.FetchCachedData("GetPromotionUpdate" + promotionId, false, HttpStatusCode.OK);
                }
            }

            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return new ServiceResponse(HttpStatusCode.InternalServerError, "");
            }
        }

        /// <summary>
        /// Same pattern for the promotion threshold-details path; the cache key uses the method's
        /// own spelling, "GetThresoldPromotion" followed by promotionId, so reads and writes must
        /// keep that exact spelling.
        /// </summary>
        public async Task<ServiceResponse> GetThresoldPromotion(string promotionId)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    var fullPath = string.Format(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.GetpromotionThresholdDetails, promotionId);
                    HttpResponseMessage response = await NetworkConnector.CreateGetRequest(fullPath, AppConstants.bearerToken);
                    var responseString = await response.Content.ReadAsStringAsync();
                    await BlobCache.UserAccount.InsertObject("GetThresoldPromotion" + promotionId, responseString);
                    return new ServiceResponse(response.StatusCode, responseString);
                }
                else
                {
                    return await NetworkConnector.FetchCachedData("GetThresoldPromotion" + promotionId, false, HttpStatusCode.OK);
                }
            }

            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return new ServiceResponse(HttpStatusCode.InternalServerError, "");
            }
        }

        /// <summary>
        /// Same pattern for the user's threshold achievement, cached under
        /// "GetThresholdUserAchievement" followed by promotionId; each promotionId gets its own
        /// cache entry.
        /// </summary>
        public async Task<ServiceResponse> GetThresholdUserAchievement(string promotionId)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    var fullPath = string.Format(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.GetUserAchievementThreshold, promotionId);
                    HttpResponseMessage response = await NetworkConnector.CreateGetRequest(fullPath, AppConstants.bearerToken);
                    var responseString = await response.Content.ReadAsStringAsync();
                    await BlobCache.UserAccount.InsertObject("GetThresholdUserAchievement" + promotionId, responseString);
                    return new ServiceResponse(response.StatusCode, responseString);
                }
                else
                {
                    return await NetworkConnector.FetchCachedData("GetThresholdUserAchievement" + promotionId, false, HttpStatusCode.OK);
                }
            }

            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return new ServiceResponse(HttpStatusCode.InternalServerError, "");
            }
        }
    }
 }
