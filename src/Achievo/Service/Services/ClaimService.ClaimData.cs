/*
 * Fetches claim lists, claim summaries and claim product data from the instance API and keeps the
 * last response body of each call in the Akavache UserAccount cache, so the same call can answer
 * from that cache when there is no connection. Every method first checks connectivity. Online, it
 * builds a URL from the instance base URL, a format template and shared static settings such as
 * the sales-claim and invoice-history filters and the bearer token, then caches the raw body under
 * a fixed key. Offline, it reads that key back instead. Any exception becomes an
 * InternalServerError response with an empty body.
 */
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.Models;
using static ALNERIO.Achievo.Models.Claim;
using ALNERIO.Achievo.Service.IServices;
using System.Net;
using System.Net.Http.Headers;
using System.Reactive.Linq;

namespace ALNERIO.Achievo.Service.Services
{
    public partial class ClaimService:IClaim
    {

        /// <summary>
        /// Returns one page of sales claims for the current user, with any non-empty
        /// SalesClaimFilter values applied, so callers must set that filter before calling.
        /// </summary>
        public async Task<ServiceResponse> GetClaimData(string menuURL,int itemPerPage,int pageNumber)
        {
            try
            {
                if (Networking.NetworkConnector.CheckInternetConnectivity())
                {
                        // The template is filled in the order menuURL, itemPerPage, pageNumber,
                        // user id; if Global.userdata is null, reading its id throws and the catch
                        // returns 500.
                        var requestUri = AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + string.Format(AppConstants.ApiUrl.SalesClaim, menuURL, itemPerPage, pageNumber, Models.Global.userdata.id);
                    // Each filter is appended only when it is non-empty and is added exactly as
                    // stored, so Status "Pending" adds "&salesClaimStatus=Pending" and an empty
                    // Status adds nothing.
                    if (!string.IsNullOrEmpty(AppConstants.Settings.SalesClaimFilter.FromSellingDate))
                    {
                        requestUri = requestUri + "&salesStartDate=" + AppConstants.Settings.SalesClaimFilter.FromSellingDate;
                    }
                    if (!string.IsNullOrEmpty(AppConstants.Settings.SalesClaimFilter.ToSellingDate))
                    {
                        requestUri = requestUri + "&salesEndDate=" + AppConstants.Settings.SalesClaimFilter.ToSellingDate;
                    }
                    if (!string.IsNullOrEmpty(AppConstants.Settings.SalesClaimFilter.InvoiceNumber))
                    {
                        requestUri = requestUri + "&searchTerm=" + AppConstants.Settings.SalesClaimFilter.InvoiceNumber;
                    }
                    if (!string.IsNullOrEmpty(AppConstants.Settings.SalesClaimFilter.Status))
                    {
                        requestUri = requestUri + "&salesClaimStatus=" + AppConstants.Settings.SalesClaimFilter.Status;
                    }
                    var locationResp = await Networking.NetworkConnector.CreateGetRequest(requestUri, AppConstants.bearerToken);
                    var resp = locationResp;
                    var information = await resp.Content.ReadAsStringAsync();
                    // The body is cached whatever the status code, so an error body can replace
                    // the last good copy that offline calls read.
                    await Akavache.BlobCache.UserAccount.InsertObject<string>("GetClaimDataResponse", information);
                    return new ServiceResponse(resp.StatusCode, information);
                }
                else
                {
                    // Offline, the cached body is read back under the same key the online branch
                    // writes, so it reflects whichever filter and page were last fetched online.
                    var getData = await Networking.NetworkConnector.FetchCachedData("GetClaimDataResponse", false, HttpStatusCode.OK);
                    return getData;
                }
            }
            catch (Exception)
            {
               
                // Every failure, from network, cache or a null user, collapses into the same 500
                // with an empty body, so callers cannot tell the causes apart.
                return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
            }
        }
        /// <summary>
        /// Uses the same GetClaimProducts endpoint as the GetClaimProducts method, but caches under
        /// "InvoiceProductList" so the two screens keep separate offline copies.
        /// </summary>
        public async Task<ServiceResponse> GetClaimProductMasterData(string ProductMasterID,string ClaimConfigID)
        {
            try
            {
                if (Networking.NetworkConnector.CheckInternetConnectivity())
                {

                    var locationResp = await Networking.NetworkConnector
                   .CreateGetRequest(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + string.Format(AppConstants.ApiUrl.GetClaimProducts, ProductMasterID,ClaimConfigID), AppConstants.bearerToken);

                    var resp = locationResp;
                    var information = await resp.Content.ReadAsStringAsync();
                    // This key differs from the one GetClaimProducts writes, so each cached copy
                    // is refreshed only by its own method.
                    await Akavache.BlobCache.UserAccount.InsertObject<String>("InvoiceProductList", information);
                    return new ServiceResponse(resp.StatusCode, information);
                }
                else
                {
                    // This branch reads the cache directly rather than through FetchCachedData; if
                    // the key has never been written, the read fails and the catch returns 500.
                    var cachedData = await Akavache.BlobCache.UserAccount.GetObject<string>("InvoiceProductList");

                    return new ServiceResponse(HttpStatusCode.OK, cachedData);
                }
            }
            catch (Exception)
            {
                
                return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
            }
        }
        /// <summary>
        /// Builds the invoice claim history URL entirely from InvoiceHistoryFilter settings plus
        /// ClaimConfigID, so the filter must be set before calling.
        /// </summary>
        public async Task<ServiceResponse> GetClaimSummary(string ClaimConfigID, int RecordsToFetch, bool IsPageNo)
        {
            try
            {
                if (Networking.NetworkConnector.CheckInternetConnectivity())
                {
                    var requestUri = AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.InvoiceClaimHistory;
                    // Empty filter values leave bare "name=" pairs in the formatted URL, which the
                    // Replace calls below then strip out.
                    requestUri = string.Format(requestUri, ClaimConfigID, AppConstants.Settings.InvoiceHistoryFilter.Status, AppConstants.Settings.InvoiceHistoryFilter.InvoiceNumber, AppConstants.Settings.InvoiceHistoryFilter.SKU, AppConstants.Settings.InvoiceHistoryFilter.FromClaimDate, AppConstants.Settings.InvoiceHistoryFilter.ToClaimDate, AppConstants.Settings.InvoiceHistoryFilter.FromSellingDate, AppConstants.Settings.InvoiceHistoryFilter.ToSellingDate);
                    if (string.IsNullOrEmpty(AppConstants.Settings.InvoiceHistoryFilter.ToClaimDate))
                    {
                        // Removing just the "&name=" text works because the value after it is
                        // empty, so the next parameter follows directly: "...&sku=&status=x"
                        // becomes "...&status=x" once the empty SKU pair is removed.
                        requestUri = requestUri.Replace("&toClaimDate=", "");
                    }
                    if (string.IsNullOrEmpty(AppConstants.Settings.InvoiceHistoryFilter.FromClaimDate))
                    {
                        requestUri = requestUri.Replace("&fromClaimDate=", "");
                    }
                    if (string.IsNullOrEmpty(AppConstants.Settings.InvoiceHistoryFilter.FromSellingDate))
                    {
                        requestUri = requestUri.Replace("&fromSellingDate=", "");
                    }
                    if (string.IsNullOrEmpty(AppConstants.Settings.InvoiceHistoryFilter.ToSellingDate))
                    {
                        requestUri = requestUri.Replace("&toSellingDate=", "");
                    }
                    if (string.IsNullOrEmpty(AppConstants.Settings.InvoiceHistoryFilter.Status))
                    {
                        requestUri = requestUri.Replace("&status=", "");
                    }
                    if (string.IsNullOrEmpty(AppConstants.Settings.InvoiceHistoryFilter.InvoiceNumber))
                    {
                        requestUri = requestUri.Replace("&invoiceNumber=", "");
                    }
                    if (string.IsNullOrEmpty(AppConstants.Settings.InvoiceHistoryFilter.SKU))
                    {
                        requestUri = requestUri.Replace("&sku=", "");
                    }
                    // When IsPageNo is set, the first page is requested using the fixed record
                    // count from Constants.Data and not the RecordsToFetch argument.
                    if(IsPageNo)
                    {
                        requestUri = requestUri + "itemsPerPage=" + Constants.Data.invoiceClaimRecordsToFetch + "&pageNumber=" + "1";
                    }
                   
                    var locationResp = await Networking.NetworkConnector.CreateGetRequest(requestUri, AppConstants.bearerToken);
                    // A response without content returns 500 before the cache write, so the
                    // previously cached summary is kept.
                    if (locationResp.Content == null)
                    {
                        return new ServiceResponse(HttpStatusCode.InternalServerError, "");
                    }
                    var resp = locationResp;
                    var information = await resp.Content.ReadAsStringAsync();
                    // Like the other methods, this overwrites the cached summary with whatever
                    // body came back, including error bodies.
                    await Akavache.BlobCache.UserAccount.InsertObject<string>("GetClaimSummary", information);
                    return new ServiceResponse(resp.StatusCode, information);
                }
                else
                {
                    var getData = await Networking.NetworkConnector.FetchCachedData("GetClaimSummary", false, HttpStatusCode.OK);
                    return getData;
                }
            }
            catch (Exception)
            {
              
                return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
            }
        }
        /// <summary>
        /// The claim history ID fills the same slot that ClaimConfigID fills in GetClaimProductMasterData.
        /// </summary>
        public async Task<ServiceResponse> GetClaimProducts(string productMasterID, string claimhistoryId)
        {
            try
            {
                if (Networking.NetworkConnector.CheckInternetConnectivity())
                {
                    // Same endpoint and URL shape as GetClaimProductMasterData; only the second
                    // argument and the cache key differ.
                    var locationResp = await Networking.NetworkConnector
                    .CreateGetRequest(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + string.Format(AppConstants.ApiUrl.GetClaimProducts, productMasterID, claimhistoryId), AppConstants.bearerToken);

                    var resp = locationResp;
                    var information = await resp.Content.ReadAsStringAsync();
                    await Akavache.BlobCache.UserAccount.InsertObject<string>("GetClaimProductsResponse", information);
                    return new ServiceResponse(resp.StatusCode, information);
                }
                else
                {
                    // Offline callers get the body from the most recent online call, which may
                    // belong to a different product or claim history ID than the one requested
                    // now.
                    var getData = await Networking.NetworkConnector.FetchCachedData("GetClaimProductsResponse", false, HttpStatusCode.OK);
                    return getData;
                }
            }
            catch (Exception)
            {
               
                // Returns "" instead of string.Empty; the two are the same value, so callers see
                // the same result as in the other methods.
                return new ServiceResponse(HttpStatusCode.InternalServerError, "");
            }
        }

    }
}
