using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.Service.IServices;
using ALNERIO.Achievo.Service.Services.Networking;
using Newtonsoft.Json;
using System.Net;
using static ALNERIO.Achievo.Models.Claim;
using static ALNERIO.Achievo.Models.InvoiceSubsmissionRequestModel;
using System.Text.Json;
using System;
using System.Reactive.Disposables;

namespace ALNERIO.Achievo.Service.Services
{
    public partial class ClaimService : IClaim
    {
        public async Task<ServiceResponse> getClaimHistory(string resolvingId)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    // Any response status is cached below, so a non-success body also replaces the
                    // last good offline copy of this resolvingId.
                    HttpResponseMessage response = await NetworkConnector.CreateGetRequest(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + string.Format(AppConstants.ApiUrl.GetClaimHistory, resolvingId), AppConstants.bearerToken);

                    string responseData = await response.Content.ReadAsStringAsync();

                    await Akavache.BlobCache.UserAccount.InsertObject("GetClaimHistory_" + resolvingId, responseData);

                    return new ServiceResponse(response.StatusCode, responseData);
                }
                else
                {
                    // Offline, the last body stored for this resolvingId is returned; what comes
                    // back when nothing is cached depends on FetchCachedData.
                    return await NetworkConnector.FetchCachedData("GetClaimHistory_" + resolvingId);
                }
            }
            catch (Exception ex)
            {
                // Every failure, whether from the request, the body read or the cache write,
                // collapses to 500 with an empty body, so callers cannot tell the cases apart.
                return new ServiceResponse(HttpStatusCode.InternalServerError, "");

            }
        }

        public async Task<ServiceResponse> ProductListSelection()
        {
            try
            {
                // Unlike the other reads, this one skips the connectivity check and has no cached
                // fallback, so offline it relies on the request failing into the catch.
                HttpResponseMessage response = await NetworkConnector.CreateGetRequest(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.productSelection, AppConstants.bearerToken);
                if (response.Content == null)
                {
                    return new ServiceResponse(HttpStatusCode.InternalServerError, "");
                }
                string responseData = await response.Content.ReadAsStringAsync();

                // Kept under its own key, apart from the product lookups' "SubmitClaimResponse".
                await Akavache.BlobCache.UserAccount.InsertObject("ProductListSelection", responseData);

                return new ServiceResponse(response.StatusCode, responseData);

            }
            catch (Exception ex)
            {
                return new ServiceResponse(HttpStatusCode.InternalServerError, "");

            }
        }

        /// <summary>
        /// The state list of the dealer selection; the dealer service fetches and caches it.
        /// </summary>
        public Task<ServiceResponse> StateSelection() => App.dealerService.GetState();

        /// <summary>
        /// The dealers of one state, through the dealer service as well.
        /// </summary>
        public Task<ServiceResponse> DealerSelection(string state) => App.dealerService.GetDealerList(state);

        /// <summary>
        /// Fetches the claim history header; its offline copy lives under "GetClaimHistoryHeader_"
        /// and the resolvingId, kept apart from the full history.
        /// </summary>
        public async Task<ServiceResponse> getclaimhistoryheader(string resolvingId)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    HttpResponseMessage response = await NetworkConnector.CreateGetRequest(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + string.Format(AppConstants.ApiUrl.GetClaimHistoryHeader, resolvingId), AppConstants.bearerToken);

                    string responseData = await response.Content.ReadAsStringAsync();

                    await Akavache.BlobCache.UserAccount.InsertObject("GetClaimHistoryHeader_" + resolvingId, responseData);

                    return new ServiceResponse(response.StatusCode, responseData);
                }
                else
                {
                    return await NetworkConnector.FetchCachedData("GetClaimHistoryHeader_" + resolvingId);
                }
            }
            catch (Exception ex)
            {
                return new ServiceResponse(HttpStatusCode.InternalServerError, "");

            }

        }

        /// <summary>
        /// One chart is cached per year, so offline only a year fetched before is returned.
        /// </summary>
        public async Task<ServiceResponse> GetSalesGraph(string year)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    HttpResponseMessage response = await NetworkConnector.CreateGetRequest(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + string.Format(AppConstants.ApiUrl.GetSalesMonthlyChart, year), AppConstants.bearerToken);

                    string responseData = await response.Content.ReadAsStringAsync();

                    await Akavache.BlobCache.UserAccount.InsertObject("GetSalesGraph_" + year, responseData);

                    return new ServiceResponse(response.StatusCode, responseData);
                }
                else
                {
                    // Reads the cache directly instead of through FetchCachedData, and always
                    // reports 200 for a cache hit. If the key is missing, Akavache throws
                    // KeyNotFoundException, which falls through to the catch as 500.
                    string responseData = await Akavache.BlobCache.UserAccount.GetObject<string>("GetSalesGraph_" + year);
                    return new ServiceResponse(HttpStatusCode.OK, responseData);
                }
            }
            catch (Exception ex)
            {
                // This is the only method here that writes the exception out before turning it
                // into a 500.
                Console.WriteLine(ex);
                return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);

            }
        }

        public async Task<ServiceResponse> GetProductHeader(string productMasterID, string claimhistoryId)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    // The format string gets productMasterID as {0} and claimhistoryId as {1};
                    // keep that argument order in step with the constant.
                    HttpResponseMessage response = await NetworkConnector.CreateGetRequest(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + string.Format(AppConstants.ApiUrl.GetproductHeader, productMasterID, claimhistoryId), AppConstants.bearerToken);

                    string responseData = await response.Content.ReadAsStringAsync();

                    // Each product and claim pair has its own key, so offline only the header
                    // fetched for these ids is returned.
                    await Akavache.BlobCache.UserAccount.InsertObject("GetProductHeader_" + productMasterID + "_" + claimhistoryId, responseData);

                    return new ServiceResponse(response.StatusCode, responseData);
                }
                else
                {
                    return await NetworkConnector.FetchCachedData("GetProductHeader_" + productMasterID + "_" + claimhistoryId);
                }
            }
            catch (Exception ex)
            {
                return new ServiceResponse(HttpStatusCode.InternalServerError, "");

            }
        }

        public async Task<ServiceResponse> GetSalesResolvingAudience(string resolvingId)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    // The current user's id comes from Global.userdata, so that must be set before
                    // this is called, or the call fails into the catch.
                    HttpResponseMessage response = await NetworkConnector.CreateGetRequest(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + string.Format(AppConstants.ApiUrl.SalesAudience, resolvingId, Global.userdata.id), AppConstants.bearerToken);

                    string responseData = await response.Content.ReadAsStringAsync();

                    await Akavache.BlobCache.UserAccount.InsertObject("GetSalesResolvingAudienceFlag_" + resolvingId, responseData);

                    return new ServiceResponse(response.StatusCode, responseData);
                }
                else
                {
                    return await NetworkConnector.FetchCachedData("GetSalesResolvingAudienceFlag_" + resolvingId);
                }
            }
            catch (Exception ex)
            {
                return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);

            }
        }

        public async Task<ServiceResponse> GetProductByAttributes(Claim.getProductsByAttributes attributes)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    // POST requests send no bearer token from here, unlike the GET requests above.
                    var url = new Uri(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.getProductsByAttributes);
                    var content = new StringContent(JsonConvert.SerializeObject(attributes), System.Text.Encoding.UTF8, "application/json");

                    HttpResponseMessage response = await NetworkConnector.CreatePostRequest(url, content);

                    // A null Content is turned into a 500 here, while the resubmission method
                    // below has no such check and would end in the catch instead.
                    if (response.Content != null)
                    {
                        string responseData = await response.Content.ReadAsStringAsync();

                        await Akavache.BlobCache.UserAccount.InsertObject("SubmitClaimResponse", responseData);

                        return new ServiceResponse(response.StatusCode, responseData);
                    }
                    else
                    {
                        return new ServiceResponse(HttpStatusCode.InternalServerError, "");
                    }
                }
                else
                {
                    // Offline, the reply to the last product lookup is returned whatever
                    // attributes are passed now, and it may come from a resubmission or a coupon
                    // claim.
                    return await NetworkConnector.FetchCachedData("SubmitClaimResponse");
                }
            }
            catch (Exception ex)
            {
                return new ServiceResponse(HttpStatusCode.InternalServerError, "");
            }
        }

        public async Task<ServiceResponse> getResubmissionProductsByAttributes(InvoiceReSubmissionRequestNew requestPayload)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    var url = new Uri(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.getResubmissionProductsByAttributes);
                    var content = new StringContent(JsonConvert.SerializeObject(requestPayload), System.Text.Encoding.UTF8, "application/json");

                    HttpResponseMessage response = await NetworkConnector.CreatePostRequest(url, content);

                    string responseData = await response.Content.ReadAsStringAsync();

                    // Writes to the same key as a new-claim lookup, so after a resubmission the
                    // offline reply for a new claim is the resubmission reply.
                    await Akavache.BlobCache.UserAccount.InsertObject("SubmitClaimResponse", responseData);

                    return new ServiceResponse(response.StatusCode, responseData);
                }
                else
                {
                    return await NetworkConnector.FetchCachedData("SubmitClaimResponse");

                }
            }
            catch (Exception ex)
            {
                return new ServiceResponse(HttpStatusCode.InternalServerError, "");
            }
        }

        public async Task<ServiceResponse> ClaimConfig()
        {
            try
            {
                // The config is cached under "GetClaimConfig" so claim screens can still load it
                // offline.
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    HttpResponseMessage response = await NetworkConnector.CreateGetRequest(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.getConfig, AppConstants.bearerToken);
                    string responseData = await response.Content.ReadAsStringAsync();

                    await Akavache.BlobCache.UserAccount.InsertObject("GetClaimConfig", responseData);

                    return new ServiceResponse(response.StatusCode, responseData);
                }
                else
                {
                    return await NetworkConnector.FetchCachedData("GetClaimConfig");
                }
            }
            catch (Exception ex)
            {
                return new ServiceResponse(HttpStatusCode.InternalServerError, "");
            }
        }

#if ELNEFEN_ORIGINAL
        public async Task<ServiceResponse> getClientConfigDetails(PostClient client)
        {
            try
            {
                // There is no connectivity check and no offline read here, even though the reply
                // is cached under "GetClientConfigDetails"; offline it relies on the request
                // failing into the catch.
                var url = new Uri(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.getClientDetails);
                var content = new StringContent(JsonConvert.SerializeObject(client), System.Text.Encoding.UTF8, "application/json");

                HttpResponseMessage response = await NetworkConnector.CreatePostRequest(url, content);

                string responseData = await response.Content.ReadAsStringAsync();

                await Akavache.BlobCache.UserAccount.InsertObject("GetClientConfigDetails", responseData);

                return new ServiceResponse(response.StatusCode, responseData);
            }
            catch (Exception ex)
            {
                return new ServiceResponse(HttpStatusCode.InternalServerError, "");
            }
        }
#endif

    }
}
