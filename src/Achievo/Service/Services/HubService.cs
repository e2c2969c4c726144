/*
 * Fetches promotion hub, hub page, monthly sale and article content from the instance API, and
 * streams article images. Each data method checks connectivity first. When online, it formats a
 * URL template appended to the instance base URL, sends a GET with the stored bearer token through
 * NetworkConnector, caches the raw body in the user-account blob cache under a method-specific
 * key, and returns the status and body. When offline, it returns FetchCachedData for the same key.
 * Errors are logged and become a 500 response with an empty body.
 */
using System.Net.Http.Headers;
using Akavache;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.Service.IServices;
using ALNERIO.Achievo.Service.Services.Networking;
using HtmlAgilityPack;
using System.Reactive.Linq;
using Exception = System.Exception;

namespace ALNERIO.Achievo.Service.Services
{
    public class HubService : IHubService
    {
        /// <summary>
        /// Prepares the shared static client's default headers and sends a GET. Because the headers
        /// live on the shared client, they also apply to any later request made through it.
        /// </summary>
        private async Task<HttpResponseMessage> CreateGetRequest(Uri uri, string? bearerToken = null)
        {
            try
            {
                // Clearing first also removes any Authorization header from an earlier call, so a
                // call without a token goes out with no bearer header.
                NetworkConnector._client.DefaultRequestHeaders.Clear();
                NetworkConnector._client.DefaultRequestHeaders.Add(AppStrings.NexusEnvironmentKey, AppConstants.ApiUrl.InstanceInfoData.EnvironmentKey);

                if (!String.IsNullOrEmpty(bearerToken))
                {
                    NetworkConnector._client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppStrings.Bearer, bearerToken);
                }

                return await NetworkConnector._client.GetAsync(uri);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                // A new HttpResponseMessage defaults to status OK with no meaningful content, so
                // callers get that instead of an exception.
                return new HttpResponseMessage();
            }
        }
        public async Task<ServiceResponse> GetPromotionHub(string hubPromotionId)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {

                    // The template's {0} placeholder receives the promotion ID.
                    string path = String.Format(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.GetPromotionHub, hubPromotionId);

                    var response = await NetworkConnector.CreateGetRequest(path, AppConstants.bearerToken);
                    
                    var responseString = await response.Content.ReadAsStringAsync();
                        
                    // The key includes the ID, so each promotion keeps its own offline copy. The
                    // body is stored whatever the status code is.
                    await BlobCache.UserAccount.InsertObject("GetPromotionHub_" + hubPromotionId, responseString);

                    return new ServiceResponse(response.StatusCode, responseString);
                }
                else
                {
                    // The key built here matches the one written online, so only IDs fetched
                    // earlier can be served.
                    return await NetworkConnector.FetchCachedData("GetPromotionHub_" + hubPromotionId); 
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return new ServiceResponse(System.Net.HttpStatusCode.InternalServerError, "");
            }
        }

        public async Task<ServiceResponse> GetHubDataAsync(string HubPageID)
        {
            try
            {
                // Keeps only the text after the last slash. For example, "hubs/main/42" becomes
                // "42". An ID with no slash, or one ending in a slash such as "hubs/", is left
                // unchanged.
                if(HubPageID != null)
                {
                    int lastSlashIndex = HubPageID.LastIndexOf('/');
                    if(lastSlashIndex >= 0 && lastSlashIndex < HubPageID.Length - 1)
                    {
                        HubPageID = HubPageID.Substring(lastSlashIndex + 1);
                    }
                }
                

                if (NetworkConnector.CheckInternetConnectivity())
                {

                    // {0} receives the trimmed page ID and {1} the user's culture. The culture is
                    // not part of the cache key, so offline reads return whichever culture was
                    // fetched last.
                    string path = string.Format(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.HubDataServicePath, HubPageID, Global.userdata.culture);

                    var response = await NetworkConnector.CreateGetRequest(path, AppConstants.bearerToken);
                    
                    var responseString = await response.Content.ReadAsStringAsync();
                        
                    // Slashes can only remain here when the ID ends in one, so "hubs/" is stored
                    // as "GetHubDataAsync_hubs_". A null ID produces the bare key
                    // "GetHubDataAsync_".
                    await BlobCache.UserAccount.InsertObject("GetHubDataAsync_" + HubPageID?.Replace("/","_"), responseString);
                    
                    // This marker is written under the bare key "GetHubDataAsync_", which is the
                    // same key that a null or empty page ID uses.
                    await BlobCache.UserAccount.InsertObject("GetHubDataAsync_","VisitedOnce");

                    return new ServiceResponse(response.StatusCode, responseString);
                }
                else
                {
                    // Turning null into an empty string lets Replace run without throwing. The
                    // read then uses the bare key, which holds "VisitedOnce" after any online
                    // fetch.
                    if(String.IsNullOrEmpty(HubPageID))
                    {
                        HubPageID = "";
                    }
                    return await NetworkConnector.FetchCachedData("GetHubDataAsync_" + HubPageID.Replace("/","_")); 
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return new ServiceResponse(System.Net.HttpStatusCode.InternalServerError, "");
            }
        }
        
        public async Task<ServiceResponse> GetHubMonthlySale(string hubPromotionId)
        {
            try {
                if (NetworkConnector.CheckInternetConnectivity())
                {

                    string path = String.Format(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.GetHubMonthlySale, hubPromotionId);

                    var response = await NetworkConnector.CreateGetRequest(path, AppConstants.bearerToken);
                    
                    var responseString = await response.Content.ReadAsStringAsync();
                        
                    // The key ignores hubPromotionId, so only the most recent sale is kept, and an
                    // offline read returns it for any ID.
                    await BlobCache.UserAccount.InsertObject("GetHubMonthlySale", responseString);

                    return new ServiceResponse(response.StatusCode, responseString);
                }
                else
                {
                    return await NetworkConnector.FetchCachedData("GetHubMonthlySale"); 
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return new ServiceResponse(System.Net.HttpStatusCode.InternalServerError, "");
            }
        }
        
        /// <summary>
        /// Has no connectivity check, no cache and no catch around the request, so network failures
        /// reach the caller as exceptions.
        /// </summary>
        public async Task<Stream> GetImageStream(string src)
        {
            // This limit (when the client still accepts it) and the bearer header are set on the
            // shared client and stay in effect for later requests made through it.
            try
            {
                // The limit is 256000 bytes. HttpClient allows this property to be set only before
                // its first request; after that it throws InvalidOperationException, which is
                // logged, and the earlier setting remains.
                NetworkConnector._client.MaxResponseContentBufferSize = 256000;
            }
            catch (InvalidOperationException ex)
            {
                Console.WriteLine(ex);
            }
            NetworkConnector._client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppStrings.Bearer, AppConstants.bearerToken);

            // src is appended directly after the template rather than formatted into it.
            var uri = new Uri(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl +AppConstants.ApiUrl.MenuArticleImageServiceTemplate+src);

            var img = await NetworkConnector._client.GetStreamAsync(uri);

            return img;

        }
        
        public async Task<ServiceResponse> GetArticleContentAsync(string bearerToken, string messagePageId, string articleId)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {

                    // {0} receives messagePageId, {1} articleId and {2} the user's culture.
                    string path = string.Format(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.MessageArticleDetailServiceTemplate,
                        messagePageId, articleId, Global.userdata.culture);

                    // The token sent is AppConstants.bearerToken.
                    var response = await NetworkConnector.CreateGetRequest(path, AppConstants.bearerToken);
                    
                    var responseString = await response.Content.ReadAsStringAsync();
                        
                    // The key includes messagePageId and articleId, so offline reads return
                    // the content stored for that article.
                    await BlobCache.UserAccount.InsertObject("GetArticleContentAsync_" + messagePageId + "_" + articleId, responseString);

                    return new ServiceResponse(response.StatusCode, responseString);
                }
                else
                {
                    return await NetworkConnector.FetchCachedData("GetArticleContentAsync_" + messagePageId + "_" + articleId); 
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                // Any failure, including a cache write error after a successful request, becomes a
                // 500 response with an empty body.
                return new ServiceResponse(System.Net.HttpStatusCode.InternalServerError, "");
            }
        }
    }

    
}
