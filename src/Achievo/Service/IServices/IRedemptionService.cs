/*
 * Declares redemption calls: catalog and experience catalog URLs, threshold page and promotion
 * details, user achievement, promotion updates and the global menu.
 */
using ALNERIO.Achievo.Models;
using System.Threading.Tasks;

namespace ALNERIO.Achievo.Service.IServices
{
    public interface IRedemptionService
    {
        Task<ServiceResponse> GetRedemptionCatalogURL();
        Task<ServiceResponse> GetThresholdPageDetail(string Id);
        Task<ServiceResponse> GetThresoldPromotion(string promotionId);
        Task<ServiceResponse> GetThresholdUserAchievement(string promotionId);
        Task<ServiceResponse> GetPromotionUpdate(string promotionId);
        Task<ServiceResponse> GetExperienceCatalogURL();
        Task<ServiceResponse> GetGlobalMenu();
    }
}
