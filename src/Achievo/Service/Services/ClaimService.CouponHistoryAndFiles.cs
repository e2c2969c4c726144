/*
 * Partial ClaimService methods that fetch the coupon chart, coupon claim history, invoice file
 * info, single invoice files, eligible organisations and GQ file info from the instance API. Every
 * method first checks connectivity. Online, it sends a request with the bearer token through
 * NetworkConnector and caches an OK body in the Akavache UserAccount cache, under a key made of a
 * method prefix and the method's arguments. Offline, it reads that key back, either straight from
 * BlobCache or through NetworkConnector.FetchCachedData. An argument must have succeeded online
 * once before an offline read for it can find data, and exceptions are caught and turned into
 * InternalServerError responses.
 */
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
        /// Online, the raw body is returned with the server's status and, when that status is OK,
        /// overwrites the year's cached copy; offline, that year's cached copy is returned as OK.
        /// </summary>
        public async Task<ServiceResponse> GetCouponGraph(string year)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    // The year fills the endpoint template first, and only then is the result
                    // appended to the instance base URL, so the base URL itself is never passed
                    // through string.Format here.
                    string url = AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + string.Format(AppConstants.ApiUrl.GetCouponMonthlyChart, year);
                    HttpResponseMessage response = await NetworkConnector.CreateGetRequest(url, AppConstants.bearerToken);

                    string content = await response.Content.ReadAsStringAsync();

                    if (response.StatusCode == HttpStatusCode.OK)
                        await BlobCache.UserAccount.InsertObject<string>("GetCouponGraph_" + year, content);

                    return new ServiceResponse(response.StatusCode, content);
                }
                else
                {
                    // A year never fetched while online has no cache entry, so GetObject throws
                    // and control ends at the InternalServerError return below.
                    var response = await BlobCache.UserAccount.GetObject<string>("GetCouponGraph_" + year);

                    return new ServiceResponse(HttpStatusCode.OK, response);
                }
            }
            catch (Exception ex)
            {
                // The exception is only written to the console, and execution falls through to the
                // final return with an empty body.
                Console.WriteLine(ex);
            }
            return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
        }

        /// <summary>
        /// Returns the coupon claim history for up to four optional filters, dropping from the
        /// query each filter that has no value.
        /// </summary>
        public async Task<ServiceResponse> GetCouponClaimHistory(CouponClaimHistoryFilterSettings _filterSettings)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    // The filter values fill the template placeholders in the order status,
                    // couponCode, productId, claimedDate. string.Format renders a null value as
                    // empty text, so null and empty filters behave the same in the steps below.
                    string url = AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + string.Format(AppConstants.ApiUrl.CouponClaimHistory,
                        _filterSettings.status,
                        _filterSettings.couponCode,
                        _filterSettings.productId,
                        _filterSettings.claimedDate);
                    // An empty filter leaves its bare "name=" fragment in the URL, and this step
                    // removes it. For example, an empty status with couponCode "ABC" turns
                    // "&status=&couponCode=ABC" into "&couponCode=ABC". This works only if the
                    // template writes each pair in exactly this form.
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

                    // Each filter combination has its own cache key, so offline only a history
                    // fetched with the same filters comes back.
                    if (response.StatusCode == HttpStatusCode.OK)
                        await BlobCache.UserAccount.InsertObject<string>("GetCouponClaimHistoryResponse_" + JsonConvert.SerializeObject(_filterSettings), content);

                    return new ServiceResponse(response.StatusCode, content);
                }
                else
                {
                    // Offline reads go through FetchCachedData with OK as the status to report,
                    // unlike GetCouponGraph, which reads the cache directly.
                    var Responsedata = await NetworkConnector.FetchCachedData("GetCouponClaimHistoryResponse_" + JsonConvert.SerializeObject(_filterSettings), canBeReDirected: false, HttpStatusCode.OK);
                    return Responsedata;
                }
            }
            catch (Exception ex)
            {
                // Failures are not logged here; the caller gets InternalServerError with an empty
                // body.
                return new ServiceResponse(HttpStatusCode.InternalServerError, "");
            }
        }

        /// <summary>
        /// Returns the file info body for an invoice. Non-OK statuses are passed back with their
        /// body but are never cached, so they do not replace a good offline copy.
        /// </summary>
        public async Task<ServiceResponse> GetFileInfo(string InvoiceID)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    // Unlike GetCouponGraph, this formats the joined base URL and template
                    // together, so any brace in the base URL would also be read as a format item.
                    HttpResponseMessage response = await NetworkConnector.CreateGetRequest(string.Format(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.DownloadFiles, InvoiceID), AppConstants.bearerToken);
                    // With no content there is nothing to read or cache, so InternalServerError is
                    // returned before the read.
                    if(response.Content == null)
                        return new ServiceResponse(HttpStatusCode.InternalServerError, "");
                    string content = await response.Content.ReadAsStringAsync();

                    // Cached per invoice, so offline this returns only the file fetched for InvoiceID.
                    if (response.StatusCode == HttpStatusCode.OK)
                        await BlobCache.UserAccount.InsertObject<string>("GetFileInfoResponse_" + InvoiceID, content);

                    return new ServiceResponse(response.StatusCode, content);
                }
                else
                {
                    var Responsedata = await NetworkConnector.FetchCachedData("GetFileInfoResponse_" + InvoiceID, canBeReDirected: false, HttpStatusCode.OK);
                    return Responsedata;
                }
            }
            catch (Exception ex)
            {
                return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
            }
        }

        /// <summary>
        /// Fetches one file of an invoice, as named by an entry of the GetFileInfo list, as raw
        /// bytes. A good download is cached per invoice and file name, so offline the bytes of a
        /// file fetched before come back as OK.
        /// </summary>
        public async Task<FileResponse> DownloadFile(string fileLocation, string fileName, string filePath, string fileType, string invoiceId)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    // A joined string that is not a valid absolute URI makes the Uri constructor
                    // throw, and the catch turns that into InternalServerError.
                    Uri url = new Uri(string.Format(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.DownloadInvoiceFile, invoiceId));
                    // The four file fields travel as a form-url-encoded POST body, while invoiceId
                    // goes only into the path.
                    FormUrlEncodedContent formData = new FormUrlEncodedContent(new Dictionary<string, string>
                        {
                            {"fileLocation", fileLocation },
                            {"fileName", fileName },
                            {"filePath", filePath },
                            {"fileType", fileType }
                        });
                    HttpResponseMessage response = await NetworkConnector.CreatePostRequest(url, formData, AppConstants.bearerToken);
                    if (response.Content == null)
                        return new FileResponse(HttpStatusCode.InternalServerError, null);

                    // The bytes are read whatever the status, so an error response hands back its
                    // body bytes together with the non-OK status.
                    byte[] fileData = await response.Content.ReadAsByteArrayAsync();
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        // The key uses only invoiceId and fileName. Two files of the same invoice
                        // with the same name but a different location or path share one entry, and
                        // the later download replaces the earlier one.
                        await BlobCache.UserAccount.InsertObject("DownloadFile_" + invoiceId + "_" + fileName, fileData);
                    }
                    return new FileResponse(response.StatusCode, fileData);
                }
                else
                {
                    // A file never downloaded before is not in the cache; GetObject throws and
                    // the catch reports InternalServerError.
                    var fileData = await BlobCache.UserAccount.GetObject<byte[]>("DownloadFile_" + invoiceId + "_" + fileName);
                    return new FileResponse(HttpStatusCode.OK, fileData);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                // Failures carry null data, so callers must check the status before using the
                // bytes.
                return new FileResponse(HttpStatusCode.InternalServerError, null);
            }
        }

        /// <summary>
        /// Returns the organisations eligible for a claim configuration, cached per claimConfigId
        /// for offline use.
        /// </summary>
        public async Task<ServiceResponse> GetEligibleOrganisation(string claimConfigId)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    // claimConfigId is formatted into the template alone, and the result is
                    // appended to the base URL, as in GetCouponGraph.
                    HttpResponseMessage response = await NetworkConnector.CreateGetRequest(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + string.Format(AppConstants.ApiUrl.getEligibleOrganisation, claimConfigId), AppConstants.bearerToken);

                    string content = await response.Content.ReadAsStringAsync();

                    // Only an OK body is cached, so offline reads return the last successful list
                    // for this configuration.
                    if (response.StatusCode == HttpStatusCode.OK)
                        await BlobCache.UserAccount.InsertObject<string>("GetEligibleOrganisation_" + claimConfigId, content);

                    return new ServiceResponse(response.StatusCode, content);
                }
                else
                {
                    // Offline, the read goes through FetchCachedData with OK as the status to
                    // report, keyed by claimConfigId alone.
                    var Responsedata = await NetworkConnector.FetchCachedData("GetEligibleOrganisation_" + claimConfigId, canBeReDirected: false, HttpStatusCode.OK);
                    return Responsedata;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged to the console, and the method then falls through to the
                // InternalServerError return below.
                Console.WriteLine(ex);
            }
            return new ServiceResponse(HttpStatusCode.InternalServerError, "");
        }

        /// <summary>
        /// Returns the GQ file info for a guid, following the same online-fetch, cache-on-OK and
        /// offline-read pattern as GetFileInfo.
        /// </summary>
        public async Task<ServiceResponse> GetGQFileInfo(string guid)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    // As in GetFileInfo, formatting covers the whole joined URL, and the body is
                    // cached per guid.
                    HttpResponseMessage response = await NetworkConnector.CreateGetRequest(string.Format(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.DownloadGQMFiles, guid), AppConstants.bearerToken);

                    // As in GetFileInfo, a response without content is reported as
                    // InternalServerError without touching the cache.
                    if (response.Content == null)
                        return new ServiceResponse(HttpStatusCode.InternalServerError, "");

                    string content = await response.Content.ReadAsStringAsync();

                    // A non-OK status is returned to the caller but leaves any earlier cached body
                    // for this guid in place.
                    if (response.StatusCode == HttpStatusCode.OK)
                        await BlobCache.UserAccount.InsertObject<string>("GetGQFileInfo_" + guid, content);

                    return new ServiceResponse(response.StatusCode, content);
                }
                else
                {
                    // Offline, only a guid whose info was fetched with OK before has a cache entry
                    // to return.
                    var Responsedata = await NetworkConnector.FetchCachedData("GetGQFileInfo_" + guid, canBeReDirected: false, HttpStatusCode.OK);
                    return Responsedata;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are discarded, and the caller sees only InternalServerError with an
                // empty body.
                return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
            }
        }

    }
}
