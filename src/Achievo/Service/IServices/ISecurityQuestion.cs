/*
 * Declares calls to update the security question and answer, and to change a password given the
 * current, new and confirmed values.
 */
using ALNERIO.Achievo.Models;
using System.Threading.Tasks;

namespace ALNERIO.Achievo.Service.IServices
{
    public interface ISecurityQuestion
    {
        Task<ServiceResponse> UpdateSecurityQuestionAsync(string securityQstn, string securityAnswer);

        Task<ServiceResponse> ChangePassword(string username, string currentPassword, string password, string confirmPassword);
    }
}
