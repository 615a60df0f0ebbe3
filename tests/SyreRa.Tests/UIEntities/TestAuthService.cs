/*
 * Answers IAuthService calls with no network: RefreshToken follows the two settable properties,
 * and every other call reports success, with IsSiteUnderMaintenanceMode always false.
 */
using System;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses.Authentication;

namespace SyreRa.Tests.UIEntities
{
    /// <summary>
    /// Refreshes the session as the test says: a user, none, or a failure.
    /// </summary>
    public class TestAuthService : IAuthService
    {
        public UserData RefreshedUser { get; set; }

        public Exception RefreshFailure { get; set; }

        /// <summary>
        /// A set RefreshFailure wins over RefreshedUser and comes back as a faulted task, so the
        /// exception surfaces when the caller awaits and not at the call; otherwise the result is
        /// RefreshedUser, which is null unless a test set it.
        /// </summary>
        public Task<UserData> RefreshToken() => RefreshFailure != null ? Task.FromException<UserData>(RefreshFailure) : Task.FromResult(RefreshedUser);
        public Task<bool> RegisterDevice(string deviceToken, MobileDeviceType deviceType) => Task.FromResult(true);
        public Task<bool> ResetPassword(string email) => Task.FromResult(true);
        public Task<bool> SignIn(string email, string password) => Task.FromResult(true);
        public Task<bool> SignOut(bool shouldUnRegisterDevice = false) => Task.FromResult(true);
        public Task<bool> UpdateContractorUserInfo() => Task.FromResult(true);
        public Task<bool> UpdateUserInfo() => Task.FromResult(true);
        public Task<bool> IsSiteUnderMaintenanceMode() => Task.FromResult(false);
    }
}
