/*
 * Declares asynchronous user activation calls, from activation code checks and OTP validation to
 * full profile activation, plus activation page and app settings lookups, each returning a
 * ServiceResponse.
 */
using ALNERIO.Achievo.Models;
using System.Threading.Tasks;

namespace ALNERIO.Achievo.Service.IServices
{
    public interface IActivation
    {
        Task<ServiceResponse> ActivateUser(string username, string actcode);
        Task<ServiceResponse> ValidateUserActivationOTP(string username, string actcode);
        /// <summary>
        /// Takes the whole profile as separate arguments, including the id of the user issuing the
        /// command and any impersonated user id.
        /// </summary>
        Task<ServiceResponse> ActivateAsync(string username, string actcode, string email, string firstName, string lastName, string mobileNumnber, string securityQuestion,
           string securityAnswer, string password, string confirmPassword, bool termsAccepted, bool preferenceAccepted, string commandIssuedByUserId, string impersonatedUserId);

        Task<ServiceResponse> GetWebActivationUrl();
        Task<ServiceResponse> GetWebActivationHtml(bool IsSelfRegistration = false, bool isProfileEdit = false);
        Task<ServiceResponse> CheckIfPlayerIDExists(string id);
        Task<ServiceResponse> GetAppSettings();
    }
}
