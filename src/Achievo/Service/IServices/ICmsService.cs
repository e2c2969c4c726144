/*
 * Declares the file library lookup by token that CmsData uses to fetch image bytes.
 */
using ALNERIO.Achievo.Models;
using System.Threading.Tasks;

namespace ALNERIO.Achievo.Service.IServices
{
    public interface ICmsService
    {
        Task<FileWebResponse> GetFileLibrary(string Token);
    }
}
