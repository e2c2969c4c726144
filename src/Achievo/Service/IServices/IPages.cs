/*
 * Declares page data calls: points, hub and league components, most redeemed products, profile
 * pictures, message articles, config, promotion id and point statements, all asynchronous.
 */
using ALNERIO.Achievo.Models;
using System.Threading.Tasks;

namespace ALNERIO.Achievo.Service.IServices
{
    public interface IPages
    {
        Task<ServiceResponse> FetchPoints(string bearerToken);
        /// <summary>
        /// Two overloads share this name; the second adds a payload, and both leave showCachedData
        /// false unless told otherwise.
        /// </summary>
        Task<ServiceResponse> GetHubPIndividualComponents(string bearerToken, string HubPageID, bool showCachedData = false);
        Task<ServiceResponse> GetHubPageComponent(string bearerToken, string ItemID, string jsonBody);
        Task<ServiceResponse> GetHubPIndividualComponents(string bearerToken, string GUID, string payload, bool showCachedData = false);
        Task<ServiceResponse> GetLeagueComponents(string bearerToken, string GUID);
        Task<ServiceResponse> GetMostRedeemedProducts(string bearerToken, string numberOfItems);
        Task<ServiceResponse> GetUserProfilePic(string bearerToken, string UserId);
        Task<ServiceResponse> GetMessagePageArticle(string bearerToken, string messagePageID);
        Task<ServiceResponse> GetConfig(string bearerToken);
        Task<ServiceResponse> GetUserProfilePicture();
        /// <summary>
        /// The new profile picture is sent as raw bytes.
        /// </summary>
        Task<ServiceResponse> ManageUserProfilepic(byte[] ImageData);
        Task<ServiceResponse> GetPromotionID();
        /// <summary>
        /// Filtering is signalled by isFilter, with FromDate and ToDate passed as strings; the
        /// redeemed statement takes the same arguments.
        /// </summary>
        Task<ServiceResponse> GetEarnedPointStatement(bool isFilter, string FromDate, string ToDate, string promotionId);
        Task<ServiceResponse> GetRedeemedPointStatement(bool isFilter, string FromDate, string ToDate, string promotionId);
    }
}
