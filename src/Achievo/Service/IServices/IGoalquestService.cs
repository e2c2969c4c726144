/*
 * Declares asynchronous goalquest calls: page data by id, reward selection by target level, data
 * fetched with a payload, and the manager view.
 */
using ALNERIO.Achievo.Models;
using System.Threading.Tasks;

namespace ALNERIO.Achievo.Service.IServices
{
    public interface IGoalquestService
    {
        Task<ServiceResponse> GetGQData(string gqID);
        Task<ServiceResponse> SetSelectedReward(string GQPageID, string targetLevel);
        Task<ServiceResponse> GetGoalQuestData(string guid,string payload);
        Task<ServiceResponse> GetGQManagerView(string guid);       
    }
}
