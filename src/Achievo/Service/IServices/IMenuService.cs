/*
 * Declares menu, page content, monthly sale graph and unread notification count calls; three of
 * them take the bearer token explicitly.
 */
using ALNERIO.Achievo.Models;
using System.Threading.Tasks;

namespace ALNERIO.Achievo.Service.IServices
{
    public interface IMenuService
    {
        Task<ServiceResponse> GetMenus(string bearerToken);
        Task<ServiceResponse> GetPageContentAsync(string bearerToken, string pageGuid);
        Task<ServiceResponse> GetMonthlySaleGraph(string pageGuid);
        Task<ServiceResponse> GetNotificationUnreadCount(string bearerToken);
    }
}
