/*
 * Sends invoice claims and their files to the instance API with the shared bearer token, as part
 * of ClaimService. Each method, when online, stores the response text under its own cache key and
 * returns the status code with that text. When offline, each returns
 * NetworkConnector.FetchCachedData for that key, so the caller gets the stored reply of an earlier
 * call and nothing is sent. SubmitInvoiceClaim has no try/catch, so its exceptions reach the
 * caller. The two upload methods turn exceptions into ServiceUnavailable with an empty body.
 */
using Akavache;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.Service.IServices;
using ALNERIO.Achievo.Service.Services.Networking;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net;
using System.Reactive.Linq;
using System.Text;

namespace ALNERIO.Achievo.Service.Services
{
    public partial class ClaimService : IClaim
    {
        /// <summary>
        /// The payload is serialized with Newtonsoft.Json and posted as a UTF-8 JSON body.
        /// </summary>
        public async Task<ServiceResponse> SubmitInvoiceClaim(InvoiceSubsmissionRequestModel.InvoiceSubmissionRequestNew requestPayload)
        {
            if (NetworkConnector.CheckInternetConnectivity())
            {
                Uri url = new(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.SubmitInvoice);
                StringContent jsonContent = new(JsonConvert.SerializeObject(requestPayload), Encoding.UTF8, "application/json");
                HttpResponseMessage response = await NetworkConnector.CreatePostRequest(url, jsonContent, AppConstants.bearerToken);

                string responseString = await response.Content.ReadAsStringAsync();

                // The reply is cached whatever its status, so the offline branch may replay an
                // error reply.
                await BlobCache.UserAccount.InsertObject("SubmitInvoiceClaimResponse", responseString);
                ServiceResponse serviceResponse;
                serviceResponse = new ServiceResponse(response.StatusCode, responseString);
                return serviceResponse;
            }
            else
            {
                // The payload is dropped here: the returned response is a cached reply, not the
                // result of submitting this payload.
                var responseString = await NetworkConnector.FetchCachedData("SubmitInvoiceClaimResponse", false, HttpStatusCode.OK);
                return responseString;
            }
        }


        public async Task<ServiceResponse> SubmitInvoiceFileUpload(string InvoiceID, byte[] fileData, string fileName)
        {
            HttpResponseMessage httpResponseMessage = new HttpResponseMessage();
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    // InvoiceID fills the placeholder in the upload path template, so each invoice
                    // posts to its own URL.
                    Uri url = new(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + string.Format(AppConstants.ApiUrl.InvoiceClaimFileUpload, InvoiceID));
                    // ByteArrayContent throws on a null array, so a missing file is sent as a
                    // zero-length part instead.
                    if (fileData == null)
                        fileData = new byte[0];
                    MultipartFormDataContent requestContent = new MultipartFormDataContent();
                    ByteArrayContent fileContent = new ByteArrayContent(fileData);
                    // The server receives the bytes in a multipart part named file[0], using
                    // fileName as the part's file name.
                    requestContent.Add(fileContent, "file[0]", fileName);
                    httpResponseMessage = await NetworkConnector.CreatePostRequest(url, requestContent, AppConstants.bearerToken);

                    var responseString = await httpResponseMessage.Content.ReadAsStringAsync();

                    // This cache key differs from the claim key and from the reclaim upload key,
                    // so offline replays of each kind stay separate.
                    await BlobCache.UserAccount.InsertObject("SubmitInvoiceFileUpload", responseString);
                    ServiceResponse s = new ServiceResponse(httpResponseMessage.StatusCode, responseString);
                    return s;
                }
                else
                {
                    // Offline, the file bytes are not kept; only the last stored upload reply
                    // comes back.
                    var responseString = await NetworkConnector.FetchCachedData("SubmitInvoiceFileUpload", false, HttpStatusCode.OK);
                    return responseString;
                }
            }
            catch (Exception ex)
            {
                // A failure before or during the post returns a failure status code with an
                // empty body rather than throwing.
                return new ServiceResponse(HttpStatusCode.ServiceUnavailable, "");
            }
        }


        /// <summary>
        /// Like SubmitInvoiceFileUpload, but posts to the reclaim endpoint and marks a file for deletion in
        /// the same request, replacing the earlier document.
        /// </summary>
        public async Task<ServiceResponse> SubmitReInvoiceFileUpload(string InvoiceID, byte[] fileData, string fileName)
        {
            HttpResponseMessage httpResponseMessage = new HttpResponseMessage();
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    Uri url = new(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + string.Format(AppConstants.ApiUrl.InvoiceReClaimFileUpload, InvoiceID));
                    if (fileData == null)
                        fileData = new byte[0];
                    MultipartFormDataContent requestContent = new MultipartFormDataContent();
                    ByteArrayContent fileContent = new ByteArrayContent(fileData);
                    // The text of this part is the configured deleted file name, which the server
                    // receives as the deleted_0 field alongside file[0].
                    StringContent deleteContent = new StringContent(AppConstants.deletedFileName);
                    requestContent.Add(fileContent, "file[0]", fileName);
                    requestContent.Add(deleteContent, "deleted_0");
                    httpResponseMessage = await NetworkConnector.CreatePostRequest(url, requestContent, AppConstants.bearerToken);

                    var responseString = await httpResponseMessage.Content.ReadAsStringAsync();

                    // This reply is stored under its own key, apart from the first upload's key,
                    // so a reclaim never replays a first-upload reply.
                    await BlobCache.UserAccount.InsertObject("SubmitReInvoiceFileUpload", responseString);
                    ServiceResponse s = new ServiceResponse(httpResponseMessage.StatusCode, responseString);
                    return s;
                }
                else
                {
                    var responseString = await NetworkConnector.FetchCachedData("SubmitReInvoiceFileUpload", false, HttpStatusCode.OK);
                    return responseString;
                }
            }
            catch (Exception ex)
            {
                // Matches the first upload's failure result, so callers handle both uploads the
                // same way.
                return new ServiceResponse(HttpStatusCode.ServiceUnavailable, "");
            }
        }
    }
}
