/*
 * Declares hub calls for promotion hubs, monthly sales, article content and hub pages;
 * GetImageStream alone returns a raw Stream for a source string.
 */
using System.IO;
using ALNERIO.Achievo.Models;
using System.Threading.Tasks;

namespace ALNERIO.Achievo.Service.IServices
{
    public interface IHubService
    {
        Task<ServiceResponse> GetPromotionHub(string hubPromotionId);
        Task<ServiceResponse> GetHubMonthlySale(string hubPromotionId);
        Task<Stream> GetImageStream(string src);
        Task<ServiceResponse> GetArticleContentAsync(string bearerToken, string messagePageId, string articleId);
        Task<ServiceResponse> GetHubDataAsync(string HubPageID);
    }
}
