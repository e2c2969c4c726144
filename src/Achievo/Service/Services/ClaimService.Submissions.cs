/*
 * Sends invoice, claim and sale requests to the instance's API through NetworkConnector, building
 * each URL from AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl plus an endpoint path. Each
 * method first checks connectivity; when online it sends JSON or form-url-encoded content, reads
 * the reply body as a string and wraps it with the status code in a ServiceResponse. The invoice,
 * coupon and resolve-button methods also store that body in BlobCache.UserAccount under a fixed
 * key, and when offline return NetworkConnector.FetchCachedData for the same key. The sale, dealer
 * and approve/reject methods return 500 with an empty body when offline, and most methods turn any
 * exception into that same reply.
 */
using System;
using System.Collections.Generic;
using ALNERIO.Achievo.Service.IServices;
using ALNERIO.Achievo.Service.Services.Networking;
using ALNERIO.Achievo.Constants;
using Akavache;
using System.Net.Http.Json;
using ALNERIO.Achievo.Models;
using System.Net;
using Newtonsoft.Json;
using static ALNERIO.Achievo.Models.InvoiceSubsmissionRequestModel;
using User = ALNERIO.Achievo.Models.User;
using System.Text;

namespace ALNERIO.Achievo.Service.Services
{

	public partial class ClaimService:IClaim
	{
		/// <summary>
		/// Posts the invoice payload as JSON with the bearer token. Its cache key is shared with
		/// ReSubmitInvoiceClaim and SubmitClaimApproveReject, so an offline call here returns
		/// whichever of those three replies was stored last.
		/// </summary>
		public async Task<ServiceResponse> PostSubmitInvoiceRequest(InvoiceSubmissionRequestNew requestPayload)
		{
            try
            {
                
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    // A malformed base URL or path makes the Uri constructor throw, and the catch
                    // below turns that into a 500.
                    Uri TenatCompanies = new Uri(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.SubmitInvoiceClaimRequest);
                    var content = new StringContent(JsonConvert.SerializeObject(requestPayload), System.Text.Encoding.UTF8, "application/json");

                    var responseContent = await NetworkConnector.CreatePostRequest(TenatCompanies, content, AppConstants.bearerToken);
                    var msg = await responseContent.Content.ReadAsStringAsync();
                    // The write happens before the status is looked at, so an error body also
                    // replaces the cached reply.
                    await BlobCache.UserAccount.InsertObject("SubmitInvoiceClaimResponse", msg);

                    return new ServiceResponse(responseContent.StatusCode, msg);
                }
                else
                {
                    // No request is sent; the last stored reply is returned in its place.
                    return await NetworkConnector.FetchCachedData("SubmitInvoiceClaimResponse");
                }
            }
            catch (Exception ex)
            {
                // The exception is dropped, so the caller sees only 500 with an empty body.
                return new ServiceResponse(HttpStatusCode.InternalServerError, "");
            }
           
          
        }

        /// <summary>
        /// GETs the resubmission data for one invoice, with invoiceId filled into the
        /// ResubmitInvoiceId template through string.Format.
        /// </summary>
        public async Task<ServiceResponse> ResubmissionInvoice(string invoiceId)
        {
            try
            {

                if (NetworkConnector.CheckInternetConnectivity())
                {
                    // The URL is passed as a plain string here rather than as a Uri.
                    var responseContent = await NetworkConnector.CreateGetRequest(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + string.Format(AppConstants.ApiUrl.ResubmitInvoiceId, invoiceId), AppConstants.bearerToken);
                    var msg = await responseContent.Content.ReadAsStringAsync();
                    await BlobCache.UserAccount.InsertObject("ResubmissionInvoice", msg);

                    return new ServiceResponse(responseContent.StatusCode, msg);
                }
                else
                {
                    return await NetworkConnector.FetchCachedData("ResubmissionInvoice");
                }
            }
            catch(Exception ex)
            {
                // This is the only catch in these methods that writes the exception out before
                // returning 500.
                Console.WriteLine(ex);
                return new ServiceResponse(HttpStatusCode.InternalServerError, "");
            }
            

        }
        /// <summary>
        /// Sends the resubmission payload as a JSON PUT. There is no try block, so a failing
        /// request or cache write throws to the caller instead of becoming a 500.
        /// </summary>
        public async Task<ServiceResponse> ReSubmitInvoiceClaim(InvoiceReSubmissionRequestNew requestPayload)
        {
            if (NetworkConnector.CheckInternetConnectivity())
            {
                Uri TenatCompanies = new Uri(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.ReSubmitInvoice);
                var content = new StringContent(JsonConvert.SerializeObject(requestPayload), System.Text.Encoding.UTF8, "application/json");

                var responseContent = await NetworkConnector.CreatePutRequest(TenatCompanies, content, AppConstants.bearerToken);
                var msg = await responseContent.Content.ReadAsStringAsync();
                // Stores under the same key as the first submission, so offline reads of either
                // method return this reply if it was stored last.
                await BlobCache.UserAccount.InsertObject("SubmitInvoiceClaimResponse", msg);

                return new ServiceResponse(responseContent.StatusCode, msg);
            }
            else
            {
                return await NetworkConnector.FetchCachedData("SubmitInvoiceClaimResponse");
            }


        }



        /// <summary>
        /// Posts the coupon request as JSON through the CreatePostRequest overload that takes no
        /// bearer token argument.
        /// </summary>
        public async Task<ServiceResponse> SubmitClaim(CouponSubmissionRequest couponCode)
        {
            try
            {

                if (NetworkConnector.CheckInternetConnectivity())
                {
                    Uri TenatCompanies = new Uri(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.SubmitClaimRequest);
                    var content = new StringContent(JsonConvert.SerializeObject(couponCode), System.Text.Encoding.UTF8, "application/json");

                    var responseContent = await NetworkConnector.CreatePostRequest(TenatCompanies, content);
                    // A reply with no content is reported as 500 with an empty body, and nothing
                    // is cached.
                    if (responseContent.Content != null)
                    {
                        var msg = await responseContent.Content.ReadAsStringAsync();
                        await BlobCache.UserAccount.InsertObject("SubmitClaimResponse", msg);

                        return new ServiceResponse(responseContent.StatusCode, msg);
                    }
                    else
                    {
                        return new ServiceResponse(HttpStatusCode.InternalServerError, "");
                    }
                  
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
        /// <summary>
        /// PUTs one invoice line item's status and message as a form with four fields. When offline
        /// it returns 500 instead of a cached reply, and because there is no try, exceptions reach
        /// the caller.
        /// </summary>
        public async Task<ServiceResponse> SubmitClaimApproveReject(string InvoiceID, string lineItemID, string Status, string message)
		{

           
            if (NetworkConnector.CheckInternetConnectivity())
            {
                Uri serviceRequestUri = new Uri(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.ApproveInvoiceClaim);
                var requestContent = new FormUrlEncodedContent(new Dictionary<string, string>{
                        { "invoiceId", InvoiceID},
                        {"lineItemId",lineItemID },
                        {"status",Status },
                        {"message",message }
                        });

                var responseContent = await NetworkConnector.CreatePutRequest(serviceRequestUri, requestContent, AppConstants.bearerToken);
                var msg = await responseContent.Content.ReadAsStringAsync();
                // Overwrites the "SubmitInvoiceClaimResponse" entry, so a later offline
                // PostSubmitInvoiceRequest or ReSubmitInvoiceClaim returns this approve/reject
                // reply.
                await BlobCache.UserAccount.InsertObject("SubmitInvoiceClaimResponse", msg);

                return new ServiceResponse(responseContent.StatusCode, msg);
            }
            else
            {
                return new ServiceResponse(HttpStatusCode.InternalServerError, "");
            }
            
           
        }

        /// <summary>
        /// Claims one sale for the signed-in user or, with isChallenged set, challenges the claim
        /// already made on it for challengeReason. Posted form-url-encoded to the sale's
        /// TheClaimSubmit path (claim id in {0}, sale id in {1}); callers count 202 (or 200 for a
        /// single claim) with a body as success. Offline nothing is sent and 500 is returned.
        /// </summary>
        public Task<ServiceResponse> SalesClaimSubmit(string salesID, string claimID, bool isChallenged = false, string challengeReason = "")
        {
            // bool.ToString gives "True" or "False" with a capital first letter, so the form
            // carries isChallenged=False for a plain claim.
            return PostSaleForm(AppConstants.ApiUrl.TheClaimSubmit, claimID, salesID, new Dictionary<string, string>{
                        {"isChallenged", isChallenged.ToString() },
                        {"challengeReason", challengeReason }
                        });
        }

        /// <summary>
        /// Settles a challenged sale: claimedByUser is the user id of the winner (the original
        /// claimant or the challenger) and resolveReason the resolver's reason. Posted
        /// form-url-encoded; callers count 200 or 202 with a body as success. Offline nothing is
        /// sent and 500 is returned.
        /// </summary>
        public Task<ServiceResponse> ResolveClaimSubmission(string salesID, string claimID, string resolveReason, string claimedByUser)
        {
            // claimID is passed ahead of salesID because PostSaleForm places its first id in {0}
            // and its second in {1}.
            return PostSaleForm(AppConstants.ApiUrl.ResolveSalesClaim, claimID, salesID, new Dictionary<string, string>{
                        {"resolveReason", resolveReason },
                        {"claimedByUser", claimedByUser }
                        });
        }

        /// <summary>
        /// Posts a form to Format(template, claimID, salesID) under the instance's base URL.
        /// Offline nothing is sent and 500 is returned.
        /// </summary>
        private async Task<ServiceResponse> PostSaleForm(string template, string claimID, string salesID, Dictionary<string, string> form)
        {
            // Nothing is cached here, so there is no offline fallback for these form posts.
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    // With claimID "c1" and salesID "s9", string.Format puts c1 in {0} and s9 in
                    // {1} of the template before the path is appended to the base URL.
                    Uri serviceRequestUri = new Uri(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + string.Format(template, claimID, salesID));
                    var responseContent = await NetworkConnector.CreatePostRequest(serviceRequestUri, new FormUrlEncodedContent(form), AppConstants.bearerToken);
                    var msg = await responseContent.Content.ReadAsStringAsync();
                    return new ServiceResponse(responseContent.StatusCode, msg);
                }
                else
                {
                    // The offline reply is identical to the one for an exception, so callers
                    // cannot tell the two cases apart from the response.
                    return new ServiceResponse(HttpStatusCode.InternalServerError, "");
                }
            }
            catch (Exception ex)
            {
                return new ServiceResponse(HttpStatusCode.InternalServerError, "");
            }
        }

        /// <summary>
        /// Sends the dealer, product, thickness (may be null) and product description chosen
        /// before scanning, with the coupon codes claimed since, as JSON. The caller counts 200
        /// with "success" in the body as success and shows the message of a 400 reply. Offline
        /// nothing is sent and 500 is returned.
        /// </summary>
        public async Task<ServiceResponse> SubmitDealerInfo(Claim.Dealers selectedDealer, Claim.Products selectedProducts, Claim.Products Thickness, string productdesc, List<string> coupons)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    Uri serviceRequestUri = new Uri(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.SubmitDealerInfo);
                    // The anonymous object's property names become the JSON keys. Newtonsoft
                    // includes null values by default, so a missing thickness is sent as
                    // "thickness": null.
                    var payload = new
                    {
                        dealer = selectedDealer,
                        product = selectedProducts,
                        thickness = Thickness,
                        productDescription = productdesc,
                        coupons = coupons
                    };
                    var content = new StringContent(JsonConvert.SerializeObject(payload), System.Text.Encoding.UTF8, "application/json");

                    var responseContent = await NetworkConnector.CreatePostRequest(serviceRequestUri, content, AppConstants.bearerToken);
                    var msg = await responseContent.Content.ReadAsStringAsync();
                    return new ServiceResponse(responseContent.StatusCode, msg);
                }
                else
                {
                    return new ServiceResponse(HttpStatusCode.InternalServerError, "");
                }
            }
            catch (Exception ex)
            {
                return new ServiceResponse(HttpStatusCode.InternalServerError, "");
            }
        }

		/// <summary>
		/// GETs the same TheClaimSubmit path that SalesClaimSubmit posts to, with the same
		/// claim-then-sale argument order. The body is cached under its own key for offline use.
		/// </summary>
		public async Task<ServiceResponse> SalesResolveButton(string salesID, string claimID)
		{
            try
            {

                if (NetworkConnector.CheckInternetConnectivity())
                {
                    string obj = string.Format(AppConstants.ApiUrl.TheClaimSubmit, claimID, salesID);
                    var theFeeds = await NetworkConnector.CreateGetRequest(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + obj, AppConstants.bearerToken);
                    var msg = await theFeeds.Content.ReadAsStringAsync();
                    await BlobCache.UserAccount.InsertObject("SalesResolveButton", msg);

                    return new ServiceResponse(theFeeds.StatusCode, msg);
                }
                else
                {
                    // When offline, it returns the last stored resolve-button reply, which may
                    // belong to a different sale or claim than the one requested.
                    return await NetworkConnector.FetchCachedData("SalesResolveButton");
                }
            }
            catch (Exception ex)
            {
                return new ServiceResponse(HttpStatusCode.InternalServerError, "");
            }
        }
		
	}
}
