/*
 * Sends account-activation, OTP-validation, activation-form and settings requests to a remote API
 * and returns each result as a ServiceResponse holding the status code and the raw response body.
 * Every public method follows the same pattern. When NetworkConnector reports connectivity, it
 * builds the request from AppConstants values, sends it, stores the body in the Akavache
 * UserAccount cache under a method-specific key, and returns it. When offline, it returns what
 * NetworkConnector.FetchCachedData yields for that same key. Several methods read shared static
 * state (Global.userdata, AppConstants.Settings, AppConstants.bearerToken), so that state must be
 * filled in before they are called.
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
using System.Threading.Tasks;


namespace ALNERIO.Achievo.Service.Services
{
    /// <summary>
    /// Holds no instance state; every call reads its endpoints, settings and token afresh from the
    /// static AppConstants and Global values.
    /// </summary>
    public class ActivationService : IActivation
    {
        /// <summary>
        /// Posts the configured login type, username and activation code as a form body;
        /// "ActivateUser" is the key for both the cache write and the offline read, so the two must
        /// stay in step.
        /// </summary>
        public async Task<ServiceResponse> ActivateUser(String username, String actcode)
        {
            try
            {
                // Online calls hit the server; offline calls only replay the body stored by the
                // last successful online call under this key.
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    // The endpoint is plain string concatenation with no separator added; if the
                    // result is not an absolute URI, the Uri constructor throws and the catch
                    // turns that into a 500 response.
                    var execUrl = AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.ActivateUser;
                    var requestUri = new Uri(execUrl);

                    var product = new Dictionary<string, string>
                    {
                        {"type", AppConstants.Settings.LoginType},
                        {"username", username},
                        {"activationCode", actcode},
                    };

                    var requestContent = new FormUrlEncodedContent(product);
                    var stringContent = await requestContent.ReadAsStringAsync();

                    var response = await NetworkConnector.CreatePostRequest(requestUri, requestContent, null);

                    // The body is read and cached whatever the status code, so an error body also
                    // replaces the cached value the offline branch will return.
                    var resultJSONString = await response.Content.ReadAsStringAsync();
                    // Awaiting the cache insert means the write has completed before the response
                    // reaches the caller.
                    await BlobCache.UserAccount.InsertObject("ActivateUser", resultJSONString);
                    return new ServiceResponse(response.StatusCode, resultJSONString);
                }
                else
                {
                    return await NetworkConnector.FetchCachedData("ActivateUser");
                }

            }
            catch (Exception ex)
            {              
                // Any exception, whether from URI building, the network or the cache, surfaces
                // with the same status code as a server-side 500, with an empty body.
                return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
            }
        }     
        /// <summary>
        /// Posts the username, the OTP and a reference ID read from settings rather than passed in;
        /// the result is cached under "UserActivationOTP", not under the method name.
        /// </summary>
        public async Task<ServiceResponse> ValidateUserActivationOTP(String username, String otp)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    var execUrl = AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.ValidateUserActivationOTP;
                    var requestUri = new Uri(execUrl);

                    var product = new Dictionary<string, string>();
                    // With IsOTPActivate set, the username argument is ignored and
                    // Global.userdata.username is sent instead, so userdata must be populated
                    // before this call.
                    if (AppConstants.Settings.IsOTPActivate)
                        product.Add("username", ALNERIO.Achievo.Models.Global.userdata.username);
                    else
                        product.Add("username", username);
                    product.Add("otp", otp);
                    // Each key is added once; Dictionary.Add would throw on a repeated key, and
                    // the catch would turn that into the 500 response.
                    product.Add("referenceID", AppConstants.Settings.ActivateRefID);

                    var requestContent = new FormUrlEncodedContent(product);
                    var stringContent = await requestContent.ReadAsStringAsync();

                    var response = await NetworkConnector.CreatePostRequest(requestUri, requestContent, null);

                    var resultJSONString = await response.Content.ReadAsStringAsync();                   
                    await BlobCache.UserAccount.InsertObject("UserActivationOTP", resultJSONString);
                    return new ServiceResponse(response.StatusCode, resultJSONString);
                }
                else
                {
                    return await NetworkConnector.FetchCachedData("UserActivationOTP");
                }

            }
            catch (Exception ex)
            {                
                return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
            }
        }
        /// <summary>
        /// Posts the full activation form (profile, security question, password and consent flags)
        /// and caches the body under "ActivateAsync".
        /// </summary>
        public async Task<ServiceResponse> ActivateAsync(String username,String actcode, String email, 
            String firstName, String lastName, String mobileNumnber,
            String securityQuestion, String securityAnswer, String password, String confirmPassword, Boolean termsAccepted, Boolean preferenceAccepted,String commandIssuedByUserId,String impersonatedUserId)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    var execUrl = AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.ActivateServicePath;
                    var requestUri = new Uri(execUrl);


                    Dictionary<string, string> @params = new Dictionary<string, string>();
                    @params.Add("type", AppConstants.Settings.ActivateType);
                    if (AppConstants.Settings.ActivateType == "email")
                        username = email;
                    else if (AppConstants.Settings.ActivateType == "mobile")
                        username = mobileNumnber;
                    @params.Add("username", username);
                    @params.Add("activationCode", actcode);
                    // The user id comes from Global.userdata, not from the arguments, so that data
                    // must already be loaded.
                    @params.Add("userId", ALNERIO.Achievo.Models.Global.userdata.id);
                    @params.Add("email", email);
                    @params.Add("firstName", firstName);
                    @params.Add("lastName", lastName);
                    @params.Add("mobileNumber", mobileNumnber);
                    @params.Add("securityQuestion", securityQuestion);
                    @params.Add("securityAnswer", securityAnswer);
                    @params.Add("password", password);
                    @params.Add("confirmPassword", confirmPassword);
                    // Boolean.ToString yields "True" or "False" with a capital letter, so the
                    // server receives termsAccepted=True or termsAccepted=False.
                    @params.Add("termsAccepted", termsAccepted.ToString());
                    @params.Add("preferenceAccepted", preferenceAccepted.ToString());


                    var requestContent = new FormUrlEncodedContent(@params);
                    var stringContent = await requestContent.ReadAsStringAsync();

                    var response = await NetworkConnector.CreatePostRequest(requestUri, requestContent, null);
                    var resultJSONString = await response.Content.ReadAsStringAsync();

                    await BlobCache.UserAccount.InsertObject("ActivateAsync", resultJSONString);

                    return new ServiceResponse(response.StatusCode, resultJSONString);
                }
                else
                {
                    return await NetworkConnector.FetchCachedData("ActivateAsync");
                }

            }
            catch (Exception ex)
            {                
                return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
            }
        }

        /// <summary>
        /// Fetches the web activation URL with a GET that carries the current bearer token, unlike
        /// the activation POSTs above.
        /// </summary>
        public async Task<ServiceResponse> GetWebActivationUrl()
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    var response = await NetworkConnector.CreateGetRequest(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.GetActivationWeburl, AppConstants.bearerToken);

                    var resultJSONString = await response.Content.ReadAsStringAsync();
                    await BlobCache.UserAccount.InsertObject("GetWebActivationUrl", resultJSONString);
                    return new ServiceResponse(response.StatusCode, resultJSONString);
                }
                else
                {
                    return await NetworkConnector.FetchCachedData("GetWebActivationUrl");
                }

            }
            catch (Exception ex)
            {                
                return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
            }
        }

        /// <summary>
        /// Builds a new HttpClient on each call; the handler uses the system proxy and
        /// transparently decompresses gzip or deflate bodies, so ReadAsStringAsync sees plain text.
        /// Headers the caller adds affect only this instance.
        /// </summary>
        private HttpClient GetHttpClient(string baseUrl)
        {
            var httpClientHandler = new HttpClientHandler();
            httpClientHandler.UseProxy = true;
            httpClientHandler.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

            var httpClient = new HttpClient(httpClientHandler)
            {
                BaseAddress = new Uri(baseUrl),
            };
            httpClient.DefaultRequestHeaders.Connection.Add("keep-alive");
            httpClient.DefaultRequestHeaders.AcceptEncoding.Add(new System.Net.Http.Headers.StringWithQualityHeaderValue("gzip"));
            httpClient.DefaultRequestHeaders.AcceptEncoding.Add(new System.Net.Http.Headers.StringWithQualityHeaderValue("deflate"));

            return httpClient;
        }

        /// <summary>
        /// Requests the activation or profile form markup from the loader base URL, passing
        /// company, registration, organisation and form identifiers as custom headers instead of
        /// query parameters.
        /// </summary>
        public async Task<ServiceResponse> GetWebActivationHtml(Boolean IsSelfRegistration,Boolean isProfileEdit)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    var baseUrl = AppConstants.Web.loaderContent.baseUrl;
                    var requestUri = new Uri(baseUrl);

                    var client = GetHttpClient(baseUrl);
                    // DefaultRequestHeaders apply to every request from this client, which here is
                    // only the single GET below.
                    client.DefaultRequestHeaders.Add("nexus-environment-key", AppConstants.ApiUrl.InstanceInfoData.EnvironmentKey);
                    client.DefaultRequestHeaders.Add("companyId", AppConstants.Web.loaderContent.companyId);
                    client.DefaultRequestHeaders.Add("regid", AppConstants.Web.loaderContent.regId);
                    client.DefaultRequestHeaders.Add("orgcode", AppConstants.Web.loaderContent.OrgCode);

                    // A non-self-registration request marks the form for editing and names the
                    // current person from Global.userdata; self-registration sends only a fixed
                    // en-GB locale.
                    if (!IsSelfRegistration)
                    {
                        client.DefaultRequestHeaders.Add("editForm", "true");
                        client.DefaultRequestHeaders.Add("personId", ALNERIO.Achievo.Models.Global.userdata.id);
                    }
                    else
                    {
                        client.DefaultRequestHeaders.Add("locale", "en-GB");
                    }

                    // This choice is independent of the one above. For example, IsSelfRegistration
                    // false with isProfileEdit true sends editForm, personId and formid set to the
                    // user profile form.
                    if (isProfileEdit == true)
                    {
                        client.DefaultRequestHeaders.Add("formid", AppConstants.Web.loaderContent.userProfileFormId);
                    }
                    else
                    {
                        client.DefaultRequestHeaders.Add("formid", AppConstants.Web.loaderContent.activationFormId);
                    }


                    // The absolute base URL is passed again, so it is the request URI regardless
                    // of BaseAddress.
                    var response = await client.GetAsync(baseUrl);

                    var resultJSONString = await response.Content.ReadAsStringAsync();
                    await BlobCache.UserAccount.InsertObject("GetWebActivationHtml", resultJSONString);
                    return new ServiceResponse(response.StatusCode, resultJSONString);
                }
                else
                {
                    return await NetworkConnector.FetchCachedData("GetWebActivationHtml");
                }

            }
            catch (Exception ex)
            {
                return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
            }
        }


        /// <summary>
        /// Loads the language/app settings, choosing the pre-login or post-login path according to
        /// whether a bearer token exists.
        /// </summary>
        public async Task<ServiceResponse> GetAppSettings()
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    var execUrl =string.Empty;

                    // Failures inside this inner block return null rather than a 500 response, so
                    // callers must handle a null ServiceResponse as well as error statuses.
                    try
                    {
                        // An empty or null token selects LanguageServicePathPreLogin and a set
                        // token selects the post-login path; the token is passed to the GET in
                        // both cases.
                        if (string.IsNullOrEmpty(AppConstants.bearerToken))
                            execUrl = AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.LanguageServicePathPreLogin;
                        else
                            execUrl = AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.LanguageServicePathPostLogin;
                        var requestUri = new Uri(execUrl);

                        var response = await NetworkConnector.CreateGetRequest(execUrl, AppConstants.bearerToken);

                        // A null response from CreateGetRequest also yields null instead of a
                        // ServiceResponse.
                        if (response != null)
                        {
                            var resultJSONString = await response.Content.ReadAsStringAsync();
                            await BlobCache.UserAccount.InsertObject("GetAppSettings", resultJSONString);
                            return new ServiceResponse(response.StatusCode, resultJSONString);
                        }
                        else
                        {
                            return null;
                        }
                    }
                    catch (Exception)
                    {
                        return null;
                    }

                }
                else
                {
                    // Offline, the settings come from the last body cached under "GetAppSettings",
                    // whichever of the two paths produced it.
                    return await NetworkConnector.FetchCachedData("GetAppSettings");
                }              

            }
            catch (Exception ex)
            {
                return new ServiceResponse(HttpStatusCode.InternalServerError, string.Empty);
            }
        }
        /// <summary>
        /// Checks a player id with a GET whose URL is built by string.Format: id fills a
        /// placeholder such as {0} in the combined URL, and any unmatched brace makes Format throw,
        /// which ends in the 500 response.
        /// </summary>
        public async Task<ServiceResponse> CheckIfPlayerIDExists(String id)
        {
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {                    
                    var response = await NetworkConnector.CreateGetRequest(string.Format(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.CheckPlayerID, id), AppConstants.bearerToken);

                    var resultJSONString = await response.Content.ReadAsStringAsync();
                    await BlobCache.UserAccount.InsertObject("CheckIfPlayerIDExists", resultJSONString);
                    return new ServiceResponse(response.StatusCode, resultJSONString);
                }
                else
                {
                    // The cache key does not include the id, so offline this returns whatever the
                    // last online check stored, whichever id that was for.
                    return await NetworkConnector.FetchCachedData("CheckIfPlayerIDExists");
                }

            }
            catch (Exception ex)
            {
                return new ServiceResponse(HttpStatusCode.InternalServerError, "");
            }
        }
    }
}
