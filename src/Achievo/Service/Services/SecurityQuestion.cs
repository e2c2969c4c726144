/*
 * Sends password changes and security-question updates to the API as form-encoded POSTs through
 * NetworkConnector, which handles the token refresh. Each reply's status and body are wrapped in a
 * ServiceResponse. The security-question update caches each reply body under a fixed key, and its
 * offline branch reads that key back through NetworkConnector.FetchCachedData. Both methods return
 * InternalServerError with an empty body if anything throws.
 */
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.Service.IServices;
using ALNERIO.Achievo.Service.Services.Networking;
using Akavache;
using System.Net;
using System.Reactive.Linq;
using System.Text.Json;
using Newtonsoft.Json;

namespace ALNERIO.Achievo.Service.Services
{
    public class SecurityQuestion : ISecurityQuestion
    {

         public async Task<ServiceResponse> ChangePassword(string username, string currentPassword, string password, string confirmPassword)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    var updateChangePassword = AppConstants.ApiUrl.ChangePassword;
                    // The URL is plain string concatenation of ApiInstanceUrl and the endpoint, so
                    // any separating slash must already be in one of them.
                    string baseUrl = AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + updateChangePassword;
                    var uri = new System.Uri(baseUrl);

                    var dataBody = new Dictionary<string, string>()
                    {
                          { "username",username},
                          { "oldpassword",currentPassword },
                          { "newpassword",password},
                          {"confirmpassword",confirmPassword }
                    };
                    HttpContent httpContent = new FormUrlEncodedContent(dataBody);
                    var content = await httpContent.ReadAsStringAsync();
                    var response = await NetworkConnector.CreatePostRequest(uri, httpContent, AppConstants.bearerToken);
                    // The body is read whatever the status, so error text from the server reaches
                    // the caller inside the ServiceResponse.
                    var data = await response.Content.ReadAsStringAsync();
                    return new ServiceResponse(response.StatusCode, data);
                }
                // With no connection nothing is sent, and the caller gets ServiceUnavailable with an empty body.
                return new ServiceResponse(HttpStatusCode.ServiceUnavailable, "");            
            }
            catch (Exception)
            {
                return new ServiceResponse(HttpStatusCode.InternalServerError, "");
            }
        }

        public async Task<ServiceResponse> UpdateSecurityQuestionAsync(string securityQstn, string securityAnswer)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    string Endpoint = AppConstants.ApiUrl.UpdateSecurityQstnAns;
                    var data = new FormUrlEncodedContent(new Dictionary<string, string>()
                    {
                        {"securityQuestion",securityQstn },
                        {"securityAnswer",securityAnswer }
                    });
                    // Built by the same concatenation as in ChangePassword, so the endpoint must
                    // join cleanly onto ApiInstanceUrl.
                    Uri uri = new Uri(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + Endpoint);
                    var response = await NetworkConnector.CreatePostRequest(uri, data, AppConstants.bearerToken);
                    var jsonString = await response.Content.ReadAsStringAsync();
                    // Every reply body, including error replies, overwrites the earlier entry
                    // under this key. The offline branch therefore returns the most recent reply
                    // seen while online.
                    string blobCacheKey = "UpdateSecurityQuestionAsync";
                    await BlobCache.UserAccount.InsertObject(blobCacheKey, jsonString);
                    return new ServiceResponse(response.StatusCode, jsonString);
                }
                else
                {
                    // Offline, the cached body is returned with status ServiceUnavailable; a missing key comes
                    // back as BadRequest with the key-not-found marker instead.
                    return await NetworkConnector.FetchCachedData("UpdateSecurityQuestionAsync", false, HttpStatusCode.ServiceUnavailable);
                }
            }
            catch (Exception)
            {
                return new ServiceResponse(HttpStatusCode.InternalServerError, "");
            }
        }
    }
}
