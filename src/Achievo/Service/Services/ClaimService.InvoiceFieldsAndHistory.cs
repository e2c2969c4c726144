/*
 * Five methods of ClaimService fetch invoice-claim data: the approval summary, the paged inventory
 * claim history, the invoice additional fields, the invoice claim fields and the monthly invoice
 * chart. Each one checks connectivity first. Online, it sends a GET with the shared bearer token
 * to a URL built from the instance base URL and a route template, reads the body as a string,
 * stores it in BlobCache.UserAccount and returns the status code and body. Offline, it reads the
 * cached string back under the same key and reports OK. Any exception becomes InternalServerError
 * with an empty body.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using Akavache;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.Service.IServices;
using ALNERIO.Achievo.Service.Services.Networking;
using Newtonsoft.Json;

namespace ALNERIO.Achievo.Service.Services
{
    public partial class ClaimService : IClaim
    {
        /// <summary>
        /// The format call runs on the base URL and route joined together, so ClaimConfigID fills
        /// index 0 of the combined string.
        /// </summary>
        public async Task<ServiceResponse> GetInoviceClaimApprovalSummary(string ClaimConfigID)
        {
            try
            {
                // Connectivity alone picks the branch. If the request fails while online, the
                // cache is not consulted; the exception goes to the catch instead.
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    HttpResponseMessage httpResponseMessage = await NetworkConnector.CreateGetRequest(string.Format(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.InvoiceClaimApproval, ClaimConfigID), AppConstants.bearerToken);
                    // Only a null body is treated as a failure here; a non-success status with a
                    // body is returned with its real status code but is not cached.
                    if (httpResponseMessage.Content != null)
                    {
                        string data = await httpResponseMessage.Content.ReadAsStringAsync();
                        if (httpResponseMessage.IsSuccessStatusCode)
                        {
                            await BlobCache.UserAccount.InsertObject("GetInoviceClaimApprovalSummary_" + ClaimConfigID, data);
                        }
                        return new ServiceResponse(httpResponseMessage.StatusCode, data);
                    }
                    else
                    {
                        return new ServiceResponse(System.Net.HttpStatusCode.InternalServerError, "");
                    }

                }
                else
                {
                    // The cached body is passed through NetworkConnector.FetchCachedData with OK
                    // as the status to report. It does not call BlobCache directly like the other
                    // offline branches.
                    return await NetworkConnector.FetchCachedData("GetInoviceClaimApprovalSummary_" + ClaimConfigID, false, System.Net.HttpStatusCode.OK);
                }
            }
            catch (Exception ex)
            {
                // The exception is dropped without logging, so callers only see a 500 and an empty
                // body.
                return new ServiceResponse(System.Net.HttpStatusCode.InternalServerError, string.Empty);
            }
        }

        /// <summary>
        /// Offline, this returns the history cached for the same page, page size and date filter
        /// the caller asked for.
        /// </summary>
        public async Task<ServiceResponse> GetInventoryClaimHistory(int pageNumber, int itemPerPage)
        {
            try
            {
                // The key is built before the branch so the write and the read use the same
                // string. For example, page 2, 20 items and both filters empty give
                // "GetInventoryClaimHistory_2_20__", and null filters give the same key.
                var cacheKey = "GetInventoryClaimHistory_" + pageNumber + "_" + itemPerPage + "_" + AppConstants.Settings.SalesClaimFilter.FromSellingDate + "_" + AppConstants.Settings.SalesClaimFilter.ToSellingDate;
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    var path = AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.InventoryClaimHistory;
                    // Index 0 takes the page number and index 1 the page size. The date parameters
                    // are added afterwards, so the template must already hold a query string for
                    // the "&" joins to produce a valid URL.
                    path = string.Format(path, pageNumber, itemPerPage);

                    // An empty or null filter leaves out that parameter altogether, so the server
                    // applies no bound on that side.
                    if (!string.IsNullOrEmpty(AppConstants.Settings.SalesClaimFilter.FromSellingDate))
                    {
                        path += "&StartDate=" + AppConstants.Settings.SalesClaimFilter.FromSellingDate;
                    }

                    if (!string.IsNullOrEmpty(AppConstants.Settings.SalesClaimFilter.ToSellingDate))
                    {
                        path += "&EndDate=" + AppConstants.Settings.SalesClaimFilter.ToSellingDate;
                    }

                    HttpResponseMessage httpResponseMessage = await NetworkConnector.CreateGetRequest(path, AppConstants.bearerToken);
                    var data = await httpResponseMessage.Content.ReadAsStringAsync();
                    // The body is cached whatever the status code. An error response therefore
                    // replaces the last good history for this key.
                    await BlobCache.UserAccount.InsertObject(cacheKey, data);
                    return new ServiceResponse(httpResponseMessage.StatusCode, data);
                }
                else
                {
                    // With Akavache, a missing key makes this await throw, which ends in the catch
                    // and a 500 rather than an empty OK.
                    var data = await BlobCache.UserAccount.GetObject<string>(cacheKey);
                    return new ServiceResponse(System.Net.HttpStatusCode.OK, data);
                }
            }
            catch (Exception ex)
            {
                // Unlike the summary and field methods, this one writes the exception to the
                // console before returning.
                Console.WriteLine(ex);
                return new ServiceResponse(System.Net.HttpStatusCode.InternalServerError, string.Empty);
            }

        }

        /// <summary>
        /// Here only the route template is formatted, and the base URL is prepended afterwards, so
        /// nothing in the base URL is treated as a format placeholder.
        /// </summary>
        public async Task<ServiceResponse> GetInvoiceAdditionalFields(string configurationId)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    HttpResponseMessage httpResponseMessage = await NetworkConnector.CreateGetRequest(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + string.Format(AppConstants.ApiUrl.InvoiceClaimFields, configurationId), AppConstants.bearerToken);
                    // The body is read and cached with no check on Content or the status code.
                    string data = await httpResponseMessage.Content.ReadAsStringAsync();
                    // Each configurationId gets its own key, so offline this returns the
                    // fields of the requested configuration.
                    await BlobCache.UserAccount.InsertObject("InvoiceAdditionalFields_" + configurationId, data);
                    return new ServiceResponse(httpResponseMessage.StatusCode, data);
                }
                else
                {
                    // Offline reads here call BlobCache directly, so a missing key throws into the
                    // catch.
                    var data = await BlobCache.UserAccount.GetObject<string>("InvoiceAdditionalFields_" + configurationId);
                    return new ServiceResponse(System.Net.HttpStatusCode.OK, data);
                }
            }
            catch (Exception ex)
            {
                return new ServiceResponse(System.Net.HttpStatusCode.InternalServerError, string.Empty);
            }
        }

        public async Task<ServiceResponse> GetInvoiceClaimFields(string claimConfigId)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    // The URL is built the same way as in GetInvoiceAdditionalFields, but from the
                    // InvoiceBasedClaimGetFields template.
                    HttpResponseMessage httpResponseMessage = await NetworkConnector.CreateGetRequest(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + string.Format(AppConstants.ApiUrl.InvoiceBasedClaimGetFields, claimConfigId), AppConstants.bearerToken);
                    string data = await httpResponseMessage.Content.ReadAsStringAsync();
                    // The key includes claimConfigId; offline, the fields of the requested
                    // configuration come back.
                    await BlobCache.UserAccount.InsertObject("GetInvoiceClaimFields_" + claimConfigId, data);
                    return new ServiceResponse(httpResponseMessage.StatusCode, data);
                }
                else
                {
                    // This read goes through FetchCachedData, like the approval summary.
                    return await NetworkConnector.FetchCachedData("GetInvoiceClaimFields_" + claimConfigId, false, System.Net.HttpStatusCode.OK);
                }
            }
            catch (Exception ex)
            {
                return new ServiceResponse(System.Net.HttpStatusCode.InternalServerError, string.Empty);
            }
        }

        /// <summary>
        /// The year is passed to the template as a string with no check on its format. The same
        /// string also becomes the cache suffix.
        /// </summary>
        public async Task<ServiceResponse> GetInvoiceGraph(string year)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    HttpResponseMessage httpResponseMessage = await NetworkConnector.CreateGetRequest(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + string.Format(AppConstants.ApiUrl.GetInvoiceMonthlyChart, year), AppConstants.bearerToken);
                    string data = await httpResponseMessage.Content.ReadAsStringAsync();
                    // The key includes the year, so offline the chart shows the year requested.
                    await BlobCache.UserAccount.InsertObject("GetInvoiceGraph_" + year, data);
                    return new ServiceResponse(httpResponseMessage.StatusCode, data);
                }
                else
                {
                    // Offline, this returns only a year that was fetched online before. Any other
                    // year throws and falls through to the catch.
                    var data = await BlobCache.UserAccount.GetObject<string>("GetInvoiceGraph_" + year);
                    return new ServiceResponse(System.Net.HttpStatusCode.OK, data);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged before the empty 500 response is returned.
                Console.WriteLine(ex);
                return new ServiceResponse(System.Net.HttpStatusCode.InternalServerError, string.Empty);
            }
        }
    }
}
