/*
 * Stores three user-related objects in memory as a plain get/update holder. Each getter returns
 * null until its Update method has been called. Each Update replaces the stored reference with no
 * checks, so passing null clears the value.
 */
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Responses.Authentication;

namespace SyreRa.Core.Repositories
{
    public class UserDataHelper : IUserDataHelper
    {
        private ContractorUserInfo _contractorUserInfo;
        private UserData _userData;
        private UserInfo _userInfo;

        public ContractorUserInfo GetContractorUserInfo()
        {
            return _contractorUserInfo;
        }

        public UserData GetUserData()
        {
            return _userData;
        }

        public UserInfo GetUserInfo()
        {
            return _userInfo;
        }

        public void UpdateContractorUserInfo(ContractorUserInfo contractorUserInfo)
        {
            _contractorUserInfo = contractorUserInfo;
        }

        public void UpdateUserData(UserData userData)
        {
            _userData = userData;
        }

        public void UpdateUserInfo(UserInfo userInfo)
        {
            _userInfo = userInfo;
        }
    }
}
