using SyreRa.Core.Entities.Responses.Authentication;

namespace SyreRa.Core.Entities.Interfaces.Repositories
{
    /// <summary>
    /// Represents a repository that will store the current user data.
    /// Data is updated based on login, either online or offline.
    /// </summary>
    public interface IUserDataHelper
    {
        /// <summary>
        /// Gets the contractor user info.
        /// </summary>
        /// <returns>The contractor user info.</returns>
        ContractorUserInfo GetContractorUserInfo();

        /// <summary>
        /// Gets the user data.
        /// </summary>
        UserData GetUserData();

        /// <summary>
        /// Gets the user info.
        /// </summary>
        /// <returns>The user info.</returns>
        UserInfo GetUserInfo();

        /// <summary>
        /// Replaces the stored contractor user info.
        /// </summary>
        void UpdateContractorUserInfo(ContractorUserInfo contractorUserInfo);

        /// <summary>
        /// Updates the user data.
        /// </summary>
        /// <param name="userData">User data.</param>
        void UpdateUserData(UserData userData);

        /// <summary>
        /// Updates the user info.
        /// </summary>
        /// <param name="userInfo">User info.</param>
        void UpdateUserInfo(UserInfo userInfo);
    }
}
