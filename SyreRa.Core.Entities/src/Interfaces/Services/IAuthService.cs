/*
 * Declares account operations. Sign-in, sign-out, password reset, device registration, user info
 * updates and the maintenance check each report a bool, while RefreshToken returns UserData.
 * SignOut's shouldUnRegisterDevice defaults to false.
 */
using System.Threading.Tasks;

using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Authentication;

namespace SyreRa.Core.Entities.Interfaces.Services
{
    public interface IAuthService
    {
        Task<UserData> RefreshToken();
        Task<bool> RegisterDevice(string deviceToken, MobileDeviceType deviceType);
        Task<bool> ResetPassword(string email);
        Task<bool> SignIn(string email, string password);
        Task<bool> SignOut(bool shouldUnRegisterDevice = false);
        Task<bool> UpdateContractorUserInfo();
        Task<bool> UpdateUserInfo();
        Task<bool> IsSiteUnderMaintenanceMode();
    }
}
