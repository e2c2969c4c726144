/*
 * Loads the FAQ articles for one question-page Guid in the user's culture: from the API when a
 * connection is available, otherwise from the copy cached under that Guid by an earlier online
 * call.
 */
using System;
using System.Net;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.Service.IServices;
using ALNERIO.Achievo.Service.Services.Networking;

namespace ALNERIO.Achievo.Service.Services
{
    public class FaqService : IFaqService
    {
        public async Task<ServiceResponse> GetFaqArticles(string Guid)
        {

            try
            {
                if (NetworkConnector.CheckInternetConnectivity())
                {
                    // The path takes the Guid and the current user's culture, so Global.userdata
                    // must already be set; if it is null the exception lands in the catch below.
                    var response = await NetworkConnector.CreateGetRequest(AppConstants.ApiUrl.InstanceInfoData.ApiInstanceUrl + string.Format(AppConstants.ApiUrl.QuestionPagesArticles, Guid, Global.userdata.culture), AppConstants.bearerToken);

                    var json = await response.Content.ReadAsStringAsync();
                    // The cache key is per Guid, so the offline fallback returns the matching
                    // question page. The body is cached whatever the
                    // status code, error bodies included.
                    await BlobCache.UserAccount.InsertObject("GetFaqArticles_" + Guid, json);

                    return new ServiceResponse(response.StatusCode, json);
                }
                else
                {
                    // Offline results always carry status OK.
                    return await NetworkConnector.FetchCachedData("GetFaqArticles_" + Guid, false, HttpStatusCode.OK);
                }
            }
            catch (Exception)
            {
                // Any failure becomes a 500 with an empty body, including a network error or a
                // cache write error.
                return new ServiceResponse(HttpStatusCode.InternalServerError, "");
            }
        }
    }
}
