/*
 * Fetches a file library for a token. When the network is reachable it posts the token as a form
 * field to the instance API and caches the raw response bytes under a fixed key in the
 * user-account blob cache. When offline it returns the last cached bytes with an
 * HttpVersionNotSupported status instead of a server status. Any exception yields
 * InternalServerError with a null body.
 */
using Akavache;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.Service.IServices;
using ALNERIO.Achievo.Service.Services.Networking;
using System.Text.Json;
using System.Net;
using System.Reactive.Linq;
using FileWebResponse = ALNERIO.Achievo.Models.FileWebResponse;

namespace ALNERIO.Achievo.Service.Services
{
    public class CMSService : ICmsService
    {
        public async Task<FileWebResponse> GetFileLibrary(string Token)
        {
            HttpResponseMessage httpResponseMessage = new HttpResponseMessage();
            FileWebResponse cGFRes;
            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    Uri query = new Uri(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + AppConstants.ApiUrl.GetFileLibrary);
                    // Removes every double quote, so a token passed as "\"abc\"" is sent as abc; a
                    // null token throws here and ends in the catch.
                    Token = Token.Replace("\"", "");
                    FormUrlEncodedContent formData = new FormUrlEncodedContent(new Dictionary<string, string>
                        {
                            {"token",Token }
                        });
                    httpResponseMessage = await NetworkConnector.CreatePostRequest(query, formData, AppConstants.bearerToken);
                    var responseString = await httpResponseMessage.Content.ReadAsByteArrayAsync();

                    // The cache is overwritten on every online call, whatever the status code, so
                    // a later offline call replays the latest reply even if it was an error.
                    await BlobCache.UserAccount.InsertObject("GetFileLibrary_CMS", responseString);
                    cGFRes = new FileWebResponse(httpResponseMessage.StatusCode, responseString);
                }
                else
                {
                    // If nothing was ever cached, this lookup throws and the catch returns
                    // InternalServerError.
                    var responseString = await BlobCache.UserAccount.GetObject<byte[]>("GetFileLibrary_CMS");
                    cGFRes = new FileWebResponse(HttpStatusCode.HttpVersionNotSupported, responseString);
                }
            }
            catch (Exception ex)
            {
                cGFRes = new FileWebResponse(HttpStatusCode.InternalServerError, null);
            }
            return cGFRes;
        }
    }
}
