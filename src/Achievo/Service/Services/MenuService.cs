/*
 * Fetches menu, unread-notification-count, monthly-sales-chart and content-page data from the
 * platform API, and keeps a copy of each reply in the Akavache user-account cache. Every method
 * follows the same path. When NetworkConnector reports connectivity, it sends a GET to the
 * instance base URL plus an endpoint path, reads the body as a string, stores that string under a
 * key and wraps the status code and body in a ServiceResponse. Offline, it asks NetworkConnector
 * for the cached entry under the same key, so the insert and fetch keys must stay identical.
 */
using Akavache;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.Service.IServices;
using ALNERIO.Achievo.Service.Services.Networking;
using System;
using System.Net.Http;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace ALNERIO.Achievo.Service.Services
{
    public class MenuService : IMenuService
    {
        public async Task<ServiceResponse> GetMenus(string bearerToken)
        {
            ServiceResponse response;
            if (NetworkConnector.CheckInternetConnectivity())
            {
                HttpResponseMessage responseMessage = await NetworkConnector.CreateGetRequest(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.PlatformMenuUrl, bearerToken);

                string serializedResponse = await responseMessage.Content.ReadAsStringAsync();

                // The body is cached as a string whatever the status code, so a later offline call
                // returns the last reply received, error bodies included.
                await Akavache.BlobCache.UserAccount.InsertObject($"{"MenuList"}", serializedResponse);

                response = new ServiceResponse(responseMessage.StatusCode, serializedResponse);
            }
            else
            {
                // The offline branch reads the same "MenuList" key written above, so this returns
                // nothing useful until at least one online call has succeeded in writing it.
                response = await NetworkConnector.FetchCachedData("MenuList");
            }
            return response;
        }

        public async Task<ServiceResponse> GetNotificationUnreadCount(string bearerToken)
        {
            ServiceResponse response;
            if (NetworkConnector.CheckInternetConnectivity())
            {
                HttpResponseMessage responseMessage = await NetworkConnector.CreateGetRequest(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.GetnotificationUnreadCount, bearerToken);

                string serializedResponse = await responseMessage.Content.ReadAsStringAsync();

                await Akavache.BlobCache.UserAccount.InsertObject($"{"NotificationUnreadCount"}", serializedResponse);

                response = new ServiceResponse(responseMessage.StatusCode, serializedResponse);
            }
            else
            {
                response = await NetworkConnector.FetchCachedData("NotificationUnreadCount");
            }
            return response;
        }

        public async Task<ServiceResponse> GetMonthlySaleGraph(string pageGuid)
        {
            ServiceResponse response;
            if (NetworkConnector.CheckInternetConnectivity())
            {
                // Unlike the other methods, this one takes no token parameter and sends the shared
                // AppConstants.bearerToken instead.
                var responseMessage = await NetworkConnector.CreateGetRequest(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + string.Format(AppConstants.ApiUrl.GetMonthlySaleChart, pageGuid), AppConstants.bearerToken);
                var serializedResponse = await responseMessage.Content.ReadAsStringAsync();
                // The key does not include pageGuid, so an offline read returns the graph fetched
                // most recently, for whichever page that was.
                await Akavache.BlobCache.UserAccount.InsertObject($"{"SellXGetYLeague-Monthly Sales"}", serializedResponse);
                response = new ServiceResponse(responseMessage.StatusCode, serializedResponse);
            }
            else
            {
                response = await NetworkConnector.FetchCachedData("SellXGetYLeague-Monthly Sales");
            }
            return response;
        }

        public async Task<ServiceResponse> GetPageContentAsync(string bearerToken, string pageGuid)
        {
            ServiceResponse response;

            if (NetworkConnector.CheckInternetConnectivity())
            {
                HttpResponseMessage httpResponse = await NetworkConnector.CreateGetRequest(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + string.Format(AppConstants.ApiUrl.ContentPageServiceTemplate, 
                                                pageGuid, Global.userdata.culture), bearerToken);

                string serializedResponse = await httpResponse.Content.ReadAsStringAsync();

                // Each page gets its own key; pageGuid "abc" is stored as "CMS_abc". The culture
                // used in the URL is not part of the key, so an offline read returns the page in
                // the culture last fetched.
                await Akavache.BlobCache.UserAccount.InsertObject($"{"CMS_" + pageGuid}", serializedResponse);

                response = new ServiceResponse(httpResponse.StatusCode, serializedResponse);
            }
            else
            {
                response = await NetworkConnector.FetchCachedData("CMS_" + pageGuid);
            }
            return response;
        }
    }
}
