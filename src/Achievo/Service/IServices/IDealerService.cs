/*
 * Declares chained dealer lookups: states, dealers per state, products, profiles per product, and
 * thicknesses per product and profile.
 */
using ALNERIO.Achievo.Models;
using System.Threading.Tasks;

namespace ALNERIO.Achievo.Service.IServices
{
    public interface IDealerService
    {
        Task<ServiceResponse> GetState();
        Task<ServiceResponse> GetProducts();
        Task<ServiceResponse> GetDealerList(string state);
        Task<ServiceResponse> GetProfileList(string product);
        Task<ServiceResponse> GetThicknessList(string product, string profile);
    }
}
