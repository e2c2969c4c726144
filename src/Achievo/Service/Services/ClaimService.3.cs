using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.Service.Services.Networking;
using ALNERIO.Achievo.Service.IServices;
using ALNERIO.Achievo.Models;
using Akavache;
using System.Net;
using static ALNERIO.Achievo.Models.Claim;
using Newtonsoft.Json;
using System.Reactive.Linq;
using Sentry;

namespace ALNERIO.Achievo.Service.Services
{
    public partial class ClaimService : IClaim
    {
        /// <summary>
        /// Online, the raw body is returned with the server's status and always overwrites the
        /// cached copy, even when that status is an error; offline, the cached copy is returned as
        /// OK.
        /// </summary>
        public async Task<ServiceResponse> getCouponGraph(string year)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    string url = AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + string.Format(AppConstants.ApiUrl.GetCouponMonthlyChart, year);
                    HttpResponseMessage response = await NetworkConnector.CreateGetRequest(url, AppConstants.bearerToken);

                    string content = await response.Content.ReadAsStringAsync();

                    // The cache key holds no year, so offline this returns whichever year was
                    // fetched last.
                    await BlobCache.UserAccount.InsertObject<string>("GetCouponGraph", content);

                    return new ServiceResponse(response.StatusCode, content);
                }
                else
                {
                    // Akavache signals a missing key by throwing KeyNotFoundException, which lands
                    // in the catch and yields InternalServerError with an empty body.
                    var response = await BlobCache.UserAccount.GetObject<string>("GetCouponGraph");

                    return new ServiceResponse(HttpStatusCode.OK, response);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            // Reached only after an exception, since both branches return inside the try.
            return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
        }

        public async Task<ServiceResponse> GetCouponClaimHistory(CouponClaimHistoryFilterSettings _filterSettings)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    string url = AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + string.Format(AppConstants.ApiUrl.CouponClaimHistory,
                        _filterSettings.status,
                        _filterSettings.couponCode,
                        _filterSettings.productId,
                        _filterSettings.claimedDate);
                    // Each empty filter has its "&name=" prefix stripped so no blank parameter is
                    // sent. If the template holds "&status={0}" and status is empty, "&status=" is
                    // removed and the empty value leaves nothing behind. This relies on the
                    // template spelling each name with a leading ampersand.
                    if (string.IsNullOrEmpty(_filterSettings.status))
                    {
                        url = url.Replace("&status=", string.Empty);
                    }
                    if (string.IsNullOrEmpty(_filterSettings.couponCode))
                    {
                        url = url.Replace("&couponCode=", string.Empty);
                    }
                    if (string.IsNullOrEmpty(_filterSettings.productId))
                    {
                        url = url.Replace("&productId=", string.Empty);
                    }
                    if (string.IsNullOrEmpty(_filterSettings.claimedDate))
                    {
                        url = url.Replace("&claimedDate=", string.Empty);
                    }
                    HttpResponseMessage response = await NetworkConnector.CreateGetRequest(url, AppConstants.bearerToken);

                    string content = await response.Content.ReadAsStringAsync();

                    // One cache key serves every filter combination, so offline the last fetched
                    // history comes back whatever filters are passed now.
                    await BlobCache.UserAccount.InsertObject<string>("GetCouponClaimHistoryResponse", content);

                    return new ServiceResponse(response.StatusCode, content);
                }
                else
                {
                    // Offline reads go through FetchCachedData with OK as the status to report,
                    // unlike getCouponGraph, which reads the cache directly.
                    var Responsedata = await NetworkConnector.FetchCachedData("GetCouponClaimHistoryResponse", shouldSimulateError: false, HttpStatusCode.OK);
                    return Responsedata;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a null _filterSettings dereferenced while building the
                // URL, becomes InternalServerError with an empty body.
                return new ServiceResponse(HttpStatusCode.InternalServerError, "");
            }
        }

        public async Task<ServiceResponse> getFile(string InvoiceID)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    // The base URL is joined to the path before formatting, so any braces in the
                    // base URL are also read as format items.
                    HttpResponseMessage response = await NetworkConnector.CreateGetRequest(string.Format(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.DownloadFiles, InvoiceID), AppConstants.bearerToken);
                    // A null Content is answered with InternalServerError before anything is read
                    // or cached, so the previous cached file stays intact.
                    if(response.Content == null)
                        return new ServiceResponse(HttpStatusCode.InternalServerError, "");
                    string content = await response.Content.ReadAsStringAsync();

                    // Cached under one key for all invoices, so offline this returns the last file
                    // fetched, not necessarily the one for InvoiceID.
                    await BlobCache.UserAccount.InsertObject<string>("GetFileInfoResponse", content);

                    return new ServiceResponse(response.StatusCode, content);
                }
                else
                {
                    // The file body is cached as text; offline callers get that same string back.
                    var Responsedata = await NetworkConnector.FetchCachedData("GetFileInfoResponse", shouldSimulateError: false, HttpStatusCode.OK);
                    return Responsedata;
                }
            }
            catch (Exception ex)
            {
                return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
            }
        }

        public async Task<ServiceResponse> getEligibleOrganisation(string claimConfigId)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    HttpResponseMessage response = await NetworkConnector.CreateGetRequest(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + string.Format(AppConstants.ApiUrl.getEligibleOrganisation, claimConfigId), AppConstants.bearerToken);

                    string content = await response.Content.ReadAsStringAsync();

                    // The key ignores claimConfigId, so offline the organisations for the last
                    // fetched configuration are returned.
                    await BlobCache.UserAccount.InsertObject<string>("GetEligibleOrganisation", content);

                    return new ServiceResponse(response.StatusCode, content);
                }
                else
                {
                    var Responsedata = await NetworkConnector.FetchCachedData("GetEligibleOrganisation", shouldSimulateError: false, HttpStatusCode.OK);
                    return Responsedata;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            return new ServiceResponse(HttpStatusCode.InternalServerError, "");
        }

        public async Task<ServiceResponse> getGQFileInfo(string guid)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    // As in getFile, formatting covers the whole joined URL, and the body is
                    // cached under a key that does not vary with guid.
                    HttpResponseMessage response = await NetworkConnector.CreateGetRequest(string.Format(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.DownloadGQMFiles, guid), AppConstants.bearerToken);

                    if (response.Content == null)
                        return new ServiceResponse(HttpStatusCode.InternalServerError, "");

                    string content = await response.Content.ReadAsStringAsync();

                    await BlobCache.UserAccount.InsertObject<string>("GetGQFileInfo", content);

                    return new ServiceResponse(response.StatusCode, content);
                }
                else
                {
                    var Responsedata = await NetworkConnector.FetchCachedData("GetGQFileInfo", shouldSimulateError: false, HttpStatusCode.OK);
                    return Responsedata;
                }
            }
            catch (Exception ex)
            {
                return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
            }
        }

    }
}
