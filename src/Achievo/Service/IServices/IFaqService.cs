/*
 * Declares one asynchronous call fetching FAQ articles by a Guid string.
 */
using ALNERIO.Achievo.Models;
using System;
using System.Threading.Tasks;

namespace ALNERIO.Achievo.Service.IServices
{
    public interface IFaqService
    {
        Task<ServiceResponse> GetFaqArticles(string Guid);
    }
}
