/*
 * Declares the login contract: instance info by app code, authentication by password, refresh
 * token or FP token, account and profile lookups, OTP and reset-link requests, player id
 * registration, and app update and verification checks, all asynchronous.
 */
using ALNERIO.Achievo.Models;
using System.Threading.Tasks;

namespace ALNERIO.Achievo.Service.IServices
{
    public interface ILogin
    {
        Task<ServiceResponse> GetInstanceInfo(string AppCode);
        Task<ServiceResponse> AuthenticateAsyncWithRefreshToken(string refreshToken);
        Task<ServiceResponse> GetSystemSettings();
        Task<ServiceResponse> AuthenticateAsync(string username, string password);
        Task<ServiceResponse> GetUserAccountDetails(string LoginID, string LoginType);
        Task<ServiceResponse> SendOTPAsync();
        Task<ServiceResponse> initiatePasswordResetLink(string username);
        Task<ServiceResponse> FetchProfileInfoAsync(string accessToken);
        /// <summary>
        /// This call, UpdateProfile and FetchProfileInfoAsync take their token as an explicit
        /// argument.
        /// </summary>
        Task<ServiceResponse> LoginActivityReport(LoginReport report, string bearerToken);
        Task<ServiceResponse> AuthenticateusingFp(string username,string fptoken);
         Task<ServiceResponse> UpdateProfile(string PhoneNumber, string Firstname, string bearerToken);
        /// <summary>
        /// Create and Update take the same device fields, and the fingerprint flag travels as a
        /// string rather than a bool.
        /// </summary>
        Task<ServiceResponse> CreatePlayerID(string userID, string DeviceID, string DeviceName, string DeviceMake, string OSVersion, string PlatformType, string IsFingerPrintEnabled);
        Task<ServiceResponse> UpdatePlayerID(string userID, string DeviceID, string DeviceName, string DeviceMake, string OSVersion, string PlatformType, string isFingerPrintEnabled);
        Task<ServiceResponse> CheckAppUpdate();
        Task<ServiceResponse> GetUserPanVerifiaction();
        Task<ServiceResponse> SendActivationOTPAsync();
    }
}
