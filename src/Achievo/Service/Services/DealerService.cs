/*
 * Fetches dealer catalogue data (products, states, dealers, profiles, thickness values) from the
 * remote API, with an offline fallback for each call. Every method follows the same path. When the
 * connectivity check passes, it sends a GET or form-encoded POST through NetworkConnector, reads
 * the body as a string, stores that string in the Akavache UserAccount cache under a fixed key and
 * returns it with the HTTP status. Otherwise it asks NetworkConnector for the data cached under
 * that same key. The methods share no state except the cache keys.
 */
using Akavache;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.Service.IServices;
using ALNERIO.Achievo.Service.Services.Networking;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;

namespace ALNERIO.Achievo.Service.Services
{
    /// <summary>
    /// Stateless, so one instance can be reused. Each method can be called in any order, but
    /// offline results depend on which online calls ran before.
    /// </summary>
    public class DealerService : IDealerService
    {
        /// <summary>
        /// GETs the product list with the bearer token. The body is cached as "DealerProducts"
        /// whatever the status code, so an error body also overwrites earlier cached data.
        /// </summary>
        public async Task<ServiceResponse> GetProducts()
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    HttpResponseMessage httpResponseMessage = await NetworkConnector.CreateGetRequest(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.GetProductList, AppConstants.bearerToken);
                    string responseData = await httpResponseMessage.Content.ReadAsStringAsync();

                    await BlobCache.UserAccount.InsertObject("DealerProducts", responseData);
                    return new ServiceResponse(httpResponseMessage.StatusCode, responseData);
                }
                else
                {
                    // Uses the same key the online branch writes. With no earlier successful
                    // online call, the result depends entirely on how FetchCachedData handles a
                    // missing key.
                    return await NetworkConnector.FetchCachedData("DealerProducts");
                }
            }
            catch (Exception)
            {
                // Any exception in either branch, whether network, read or cache, becomes a 500
                // with an empty body, so callers see no exception details.
                return new ServiceResponse(HttpStatusCode.InternalServerError, "");
            }
        }
        /// <summary>
        /// POSTs a form body with the fixed field code=India and no bearer token argument, unlike
        /// the GET methods.
        /// </summary>
        public async Task<ServiceResponse> GetState()
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    string url = AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.GetStateList;
                    Uri datacontext = new Uri(url);
                    Dictionary<string, string> content = new Dictionary<string, string>
                        {
                            { "code","India" },
                        };
                    var contents = new FormUrlEncodedContent(content);
                    await contents.ReadAsStringAsync();
                    var httpResponseMessage = await NetworkConnector.CreatePostRequest(datacontext, contents);
                    string responseData = await httpResponseMessage.Content.ReadAsStringAsync();

                    // Cached under one key for all calls, so a later call overwrites the previous
                    // state list.
                    await BlobCache.UserAccount.InsertObject("DealerStates", responseData);
                    return new ServiceResponse(httpResponseMessage.StatusCode, responseData);
                }
                else
                {
                    return await NetworkConnector.FetchCachedData("DealerStates");
                }
            }
            catch (Exception)
            {
                return new ServiceResponse(HttpStatusCode.InternalServerError, "");
            }
        }
        /// <summary>
        /// The state is inserted as given into the placeholder of the GetDealerList URL template.
        /// </summary>
        public async Task<ServiceResponse> GetDealerList(string state)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    HttpResponseMessage httpResponseMessage = await NetworkConnector.CreateGetRequest(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + string.Format(AppConstants.ApiUrl.GetDealerList, state), AppConstants.bearerToken);
                    string responseData = await httpResponseMessage.Content.ReadAsStringAsync();

                    // The key does not include the state. For example, GetDealerList("A") online
                    // and then GetDealerList("B") offline returns A's dealers.
                    await BlobCache.UserAccount.InsertObject("DealerList", responseData);
                    return new ServiceResponse(httpResponseMessage.StatusCode, responseData);
                }
                else
                {
                    return await NetworkConnector.FetchCachedData("DealerList");
                }
            }
            catch (Exception)
            {
                return new ServiceResponse(HttpStatusCode.InternalServerError, "");
            }
        }
        /// <summary>
        /// Same shape as GetDealerList. The product fills the GetDealerProfile template's
        /// placeholder, and the result is sent as a GET with the bearer token.
        /// </summary>
        public async Task<ServiceResponse> GetProfileList(string product)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    HttpResponseMessage httpResponseMessage = await NetworkConnector.CreateGetRequest(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + string.Format(AppConstants.ApiUrl.GetDealerProfile, product), AppConstants.bearerToken);
                    string responseData = await httpResponseMessage.Content.ReadAsStringAsync();

                    // The product is not part of the key, so offline calls return the profiles of
                    // whichever product was fetched last.
                    await BlobCache.UserAccount.InsertObject("DealerProfiles", responseData);
                    return new ServiceResponse(httpResponseMessage.StatusCode, responseData);
                }
                else
                {
                    return await NetworkConnector.FetchCachedData("DealerProfiles");
                }
            }
            catch (Exception)
            {
                return new ServiceResponse(HttpStatusCode.InternalServerError, "");
            }
        }

        /// <summary>
        /// POSTs the profile and product as form fields named productProfile and productName,
        /// without the bearer token argument.
        /// </summary>
        public async Task<ServiceResponse> GetThicknessList(string product, string profile)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    string url = AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.GetProductThickness;
                    Uri datacontext = new Uri(url);
                    Dictionary<string, string> content = new Dictionary<string, string>
                        {
                            { "productProfile",profile },
                            { "productName",product }
                        };
                    var contents = new FormUrlEncodedContent(content);
                    await contents.ReadAsStringAsync();
                    var httpResponseMessage = await NetworkConnector.CreatePostRequest(datacontext, contents);
                    string responseData = await httpResponseMessage.Content.ReadAsStringAsync();

                    // Keyed only as "DealerThickness". A product/profile pair fetched online and a
                    // different pair requested offline yield the first pair's thickness data.
                    await BlobCache.UserAccount.InsertObject("DealerThickness", responseData);
                    return new ServiceResponse(httpResponseMessage.StatusCode, responseData);
                }
                else
                {
                    return await NetworkConnector.FetchCachedData("DealerThickness");
                }
            }
            catch (Exception)
            {
                // Same catch-all as the other methods, so the offline cache lookup failing also
                // produces a 500 with an empty body.
                return new ServiceResponse(HttpStatusCode.InternalServerError, "");
            }
        }
    }
}
