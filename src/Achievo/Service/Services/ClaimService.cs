/*
 * Fetches claim-approval lists, claim configuration and product descriptions from the instance
 * API. Each result is a ServiceResponse holding the status code and the raw body text. Every
 * method follows one pattern. When NetworkConnector reports connectivity, it sends a GET carrying
 * AppConstants.bearerToken, stores the raw body in Akavache's UserAccount cache under a fixed key,
 * and returns it. Otherwise it returns what FetchCachedData yields for that key, so offline
 * results are the last body an online call stored. Any exception becomes InternalServerError with
 * an empty body, so callers inspect the status rather than catch.
 */
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.Service.IServices;
using ALNERIO.Achievo.Service.Services.Networking;
using Mopups.Pages;
using Newtonsoft.Json;
using System;
using System.Buffers.Text;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Timers;
using static System.Net.WebRequestMethods;

namespace ALNERIO.Achievo.Service.Services
{
    public partial class ClaimService : IClaim
    {
        /// <summary>
        /// The filters come from the shared AppConstants.Settings.InvoiceHistoryFilter, so the
        /// request reflects whatever filter state was set before the call.
        /// </summary>
        public async Task<ServiceResponse> GetClaimApprovalList(string ClaimConfigID, int RecordsToFetch, bool isSearch)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    var claimConfigURL = AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.InvoiceClaimApprovalListWithFilter;
                    // string.Format fills slots by position: {0} is the claim config ID, {1} the
                    // invoice number, {2} the record count, {3} the SKU and {4} the selling user.
                    claimConfigURL = string.Format(claimConfigURL, ClaimConfigID, AppConstants.Settings.InvoiceHistoryFilter.InvoiceNumber, RecordsToFetch, AppConstants.Settings.InvoiceHistoryFilter.SKU, AppConstants.Settings.InvoiceHistoryFilter.SellingUser);
                    // Optional filters are appended as name=value pairs even when their value is
                    // empty; the checks below then deal with the empty ones.
                    claimConfigURL += $"&status={AppConstants.Settings.InvoiceHistoryFilter.Status}&toClaimDate={AppConstants.Settings.InvoiceHistoryFilter.ToClaimDate}&fromClaimDate={AppConstants.Settings.InvoiceHistoryFilter.FromClaimDate}";
                    claimConfigURL += $"&fromSellingDate={AppConstants.Settings.InvoiceHistoryFilter.FromSellingDate}&toSellingDate={AppConstants.Settings.InvoiceHistoryFilter.ToSellingDate}&organisation={AppConstants.Settings.InvoiceHistoryFilter.Organisation}";

                    // Each replacement runs only when its value is empty, so the bare "&key=" text
                    // is the whole pair and removing it drops the parameter. For example,
                    // "...&status=X&organisation=" becomes "...&status=X".
                    if (string.IsNullOrEmpty(AppConstants.Settings.InvoiceHistoryFilter.Organisation)) { claimConfigURL = claimConfigURL.Replace("&organisation=", ""); }
                    if (string.IsNullOrEmpty(AppConstants.Settings.InvoiceHistoryFilter.ToClaimDate)) { claimConfigURL = claimConfigURL.Replace("&toClaimDate=", ""); }
                    if (string.IsNullOrEmpty(AppConstants.Settings.InvoiceHistoryFilter.FromClaimDate)) { claimConfigURL = claimConfigURL.Replace("&fromClaimDate=", ""); }
                    if (string.IsNullOrEmpty(AppConstants.Settings.InvoiceHistoryFilter.FromSellingDate)) { claimConfigURL = claimConfigURL.Replace("&fromSellingDate=", ""); }
                    if (string.IsNullOrEmpty(AppConstants.Settings.InvoiceHistoryFilter.ToSellingDate)) { claimConfigURL = claimConfigURL.Replace("&toSellingDate=", ""); }
                    // An empty status is defaulted rather than removed, so an unfiltered list asks
                    // for Submitted and Challenged claims.
                    if (string.IsNullOrEmpty(AppConstants.Settings.InvoiceHistoryFilter.Status)) { claimConfigURL = claimConfigURL.Replace("&status=", "&status=Submitted,Challenged"); }
                    // sellingUser is not among the pairs appended above, so this only changes text
                    // that came from the format template.
                    if (string.IsNullOrEmpty(AppConstants.Settings.InvoiceHistoryFilter.SellingUser)) { claimConfigURL = claimConfigURL.Replace("&sellingUser=", ""); }

                    HttpResponseMessage response = await NetworkConnector.CreateGetRequest(claimConfigURL, AppConstants.bearerToken);
                    // With no content, a server error with an empty body is returned and the cache
                    // is left untouched.
                    if (response.Content == null)
                    {
                        return new ServiceResponse(HttpStatusCode.InternalServerError, "");
                    }

                    var rawResponse = await response.Content.ReadAsStringAsync();
                    // The body is cached whatever the status code, so an error body can later be
                    // served offline.
                    await Akavache.BlobCache.UserAccount.InsertObject("GetClaimApprovalListResponse", rawResponse);
                    return new ServiceResponse(response.StatusCode, rawResponse);
                }
                else
                {
                    // Offline, the current filters play no part: the last cached list is returned,
                    // whatever filters produced it.
                    return await NetworkConnector.FetchCachedData("GetClaimApprovalListResponse");
                }
            }
            catch (Exception)
            {
                return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
            }
        }

        public async Task<ServiceResponse> GetClaimConfigInfo(string menuURL)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    // menuURL fills the ClaimConfig template. There is no content check here, so a
                    // null Content throws on the next line and is caught, returning
                    // InternalServerError.
                    HttpResponseMessage response = await NetworkConnector.CreateGetRequest(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + string.Format(AppConstants.ApiUrl.ClaimConfig, menuURL), AppConstants.bearerToken);
                    var rawResponse = await response.Content.ReadAsStringAsync();
                    // Stored under "InvoiceClaimConfig", a key separate from
                    // GetClaimConfigAsync's, although both use the same URL template.
                    await Akavache.BlobCache.UserAccount.InsertObject("InvoiceClaimConfig", rawResponse);
                    return new ServiceResponse(response.StatusCode, rawResponse);
                }
                else
                {
                    return await NetworkConnector.FetchCachedData("InvoiceClaimConfig");
                }
            }
            catch (Exception)
            {
                return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
            }
        }

        public async Task<ServiceResponse> GetClaimConfigAsync(string claimConfigId)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    // This uses the same ClaimConfig template as GetClaimConfigInfo but caches
                    // under its own key. Offline, the two methods may return different last
                    // replies.
                    var getClaimResponses = AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + string.Format(AppConstants.ApiUrl.ClaimConfig, claimConfigId);
                    // As in GetClaimConfigInfo, a null Content throws when read and ends in the
                    // catch below.
                    HttpResponseMessage response = await NetworkConnector.CreateGetRequest(getClaimResponses, AppConstants.bearerToken);
                    var rawResponse = await response.Content.ReadAsStringAsync();
                    await Akavache.BlobCache.UserAccount.InsertObject("GetClaimConfigAsyncResponse", rawResponse);
                    return new ServiceResponse(response.StatusCode, rawResponse);
                }
                else
                {
                    return await NetworkConnector.FetchCachedData("GetClaimConfigAsyncResponse");
                }
            }
            catch (Exception)
            {
                return new ServiceResponse(HttpStatusCode.InternalServerError, "");
            }
        }

        /// <summary>
        /// Requests the GetProductDescription endpoint with no query values of its own, caching
        /// under "FetchProductDescriptions_".
        /// </summary>
        public async Task<ServiceResponse> FetchProductDescriptions()
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    var descriptionUrl = AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.GetProductDescription;
                    HttpResponseMessage response = await NetworkConnector.CreateGetRequest(descriptionUrl, AppConstants.bearerToken);

                    if (response.Content == null)
                    {
                        return new ServiceResponse(HttpStatusCode.InternalServerError, "");
                    }

                    var descriptions = await response.Content.ReadAsStringAsync();
                    // The other FetchProductDescriptions overload writes this same key, so an
                    // online call through either one refreshes what both return offline.
                    await Akavache.BlobCache.UserAccount.InsertObject("FetchProductDescriptions_", descriptions);
                    return new ServiceResponse(response.StatusCode, descriptions);
                }
                else
                {
                    return await NetworkConnector.FetchCachedData("FetchProductDescriptions_");
                }
            }
            catch (Exception)
            {
                return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
            }
        }

        public async Task<ServiceResponse> FetchProductDescriptions(string menuURL, int itemPerPage, int pageNumber)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    var requestUrl = AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.GetProductDescription;
                    // The request URL is built the same way as in the parameterless overload, so
                    // both overloads hit an identical address.
                    HttpResponseMessage response = await NetworkConnector.CreateGetRequest(requestUrl, AppConstants.bearerToken);
                    
                    if (response.Content == null)
                    {
                        return new ServiceResponse(HttpStatusCode.InternalServerError, "");
                    }

                    var rawResponse = await response.Content.ReadAsStringAsync();
                    // Whichever overload ran online last decides the cached body.
                    await Akavache.BlobCache.UserAccount.InsertObject("FetchProductDescriptions_", rawResponse);
                    return new ServiceResponse(response.StatusCode, rawResponse);
                }
                else {
                    // Offline, this returns the shared cached body, whatever paging arguments were
                    // passed.
                    return await NetworkConnector.FetchCachedData("FetchProductDescriptions_");
                }
            }
            catch (Exception)
            {
                return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
            }
        }
    }
}
