/*
 * Manages the signed-in session: sign-in, token refresh, sign-out, password reset, push-device
 * registration and fetching user profile data. Session state is kept in two places, an in-memory
 * user in the user data helper and a persisted copy. A key held in secured storage opens the
 * per-user local data store. SignIn writes that key before opening the store, and RefreshToken
 * reopens the store with it on each refresh. SignOut wipes stored data and preferences but writes
 * back the login email, device registration and environment setting. Server calls go through the
 * HTTP helper using the controller name from ServiceBase.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.BackgroundServices;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Interfaces.Http;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Repository;
using SyreRa.Core.Entities.Requests;
using SyreRa.Core.Entities.Requests.Auth;
using SyreRa.Core.Entities.Requests.Notifications;
using SyreRa.Core.Entities.Responses;
using SyreRa.Core.Entities.Responses.Authentication;
using Newtonsoft.Json;
using SyreRa.Core.Entities.Constants.Repository;

namespace SyreRa.Core.Services
{
    public class AuthService : ServiceBase, IAuthService
    {
        private readonly IAnalyticsService _analyticsService;
        private readonly IDevice _deviceInfo;
        private readonly IHttpHelper _httpHelper;
        private readonly IPersistedDataWrapper _persistedDataHelper;
        private readonly IUserDataHelper _userDataHelper;
        private readonly IDataStorageServices _dataStorageServices;
        private readonly IConnectivity _connectivity;
        private readonly ISyreRaJobManager _syreRaJobManager;
        

        public AuthService(IDataStorageServices dataStorageServices, 
            IAnalyticsService analyticsService,
            IDevice deviceInfo, 
            IHttpHelper httpHelper,
            IPersistedDataWrapper persistedDataHelper, 
            IUserDataHelper userDataHelper,
            IConnectivity connectivity,
            ISyreRaJobManager syreRaJobManager)
        {
            _analyticsService = analyticsService;
            _deviceInfo = deviceInfo;
            _httpHelper = httpHelper;
            _userDataHelper = userDataHelper;
            _persistedDataHelper = persistedDataHelper;
            _dataStorageServices = dataStorageServices;
            _connectivity = connectivity;
            _syreRaJobManager = syreRaJobManager;
        }

        public async Task<bool> IsSiteUnderMaintenanceMode()
        {
            // Posts a bare object with the final argument false. The signed-in calls below instead
            // build a base request and pass true.
            var isUnderMaintenance = await _httpHelper.SendNonBaseRequest<bool, object>(new object(), ControllerName + "/IsSiteUnderMaintenanceMode", false);
            return isUnderMaintenance;
        }

        public async Task<UserData> RefreshToken()
        {
            // Prefers the in-memory user and falls back to the persisted copy, so a user is still
            // found when memory is empty.
            var user = _userDataHelper.GetUserData() ?? _persistedDataHelper.GetAuthData();
            if (user.IsNull())
                return null;

            // Being offline with an expired token ends the session, since the server cannot be
            // asked. In every other case the local store must reopen with the secured key. Offline
            // with a valid token goes on to that store check. Online with an expired token also
            // reaches the store check and then asks the server.
            var shouldSignOut = (!_connectivity.IsConnected && user.IsValidationTokeExpired());
            if (!shouldSignOut)
                shouldSignOut = !await InitializeLocalDataStoreAsync(user.UserId);

            if (shouldSignOut)
                return null;

            _userDataHelper.UpdateUserData(user);

            try
            {
                var request = _httpHelper.GetBaseRequest<BaseRequest>();
                var result = await _httpHelper.SendRequest<UpdateUserLastLoginDateTimeResponse, BaseRequest>(request, $"{ControllerName}/UpdateUserLogin/{user.UserId}", true);
                // A missing response, any validation error, or a blank token signs the user out
                // completely before returning null.
                if (result.IsNull() || result.ValidationError || result.ValidationErrorList.Any() || result.ValidationToken.IsBlank())
                {
                    await SignOut();
                    return null;
                }

                // Copies the existing user and replaces only the token and refresh time. The
                // secured-storage key written at sign-in is not changed here.
                var dataToSave = new UserData(user)
                {
                    ValidationToken = result.ValidationToken,
                    LastRefreshTime = DateTime.UtcNow
                };

                _userDataHelper.UpdateUserData(dataToSave);

                // Returns null if persisting fails, even though memory already holds the new data.
                return _persistedDataHelper.PersistAuthData(dataToSave) ? dataToSave : null;
            }
            catch (Exception e)
            {
                _analyticsService.LogException(e, null);
            }

            // Reached only when the request threw. The cached user is kept if its token is still
            // valid, so a network failure leaves an unexpired session in place.
            return user.IsValidationTokeExpired() ? null : user;
        }

        public async Task<bool> RegisterDevice(string deviceToken, MobileDeviceType deviceType)
        {
            try
            {
                // This literal token returns success with no server call and nothing persisted.
                if (deviceToken == "DebugDeviceToken")
                    return true;

                var request = _httpHelper.GetBaseRequest<RegisterDeviceRequest>();
                if (request.IsNull())
                {
                    return false;
                }

                request.MobileDevicePNSToken = deviceToken;
                request.MobileDeviceIdentifier = _deviceInfo.DeviceId;
                request.MobileDeviceType = deviceType;
                var result = await _httpHelper.SendRequest<OperationResult, RegisterDeviceRequest>(request, ControllerName + "/RegisterDevice", true);
                if (result.ValidationError)
                    return false;

                var registration = new MobileDeviceInformation(deviceToken, deviceType);
                // UnregisterDevice and SignOut read this stored registration back. The method's
                // result is whether this write succeeded.
                return _persistedDataHelper.PersistObject("RegisteredMobileDevice", registration);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                _analyticsService.LogException(e, null);
            }

            return false;
        }

        public async Task<bool> ResetPassword(string email)
        {
            var request = new ResetRequest { EmailAddress = email };
            var result = await _httpHelper.SendNonBaseRequest<OperationResult, ResetRequest>(request, ControllerName + "/ResetUserPassword", false);
            // Only the ValidationError flag of the response decides the result.
            return !result.ValidationError;
        }

        /// <summary>
        /// Runs the sign-in steps in order and returns false at the first one that fails. Earlier
        /// steps are not undone, so a late failure leaves the key or auth data already stored.
        /// </summary>
        public async Task<bool> SignIn(string email, string password)
        {
            var request = new ValidateUserRequest
            {
                DeviceId = "1",
                Password = password,
                UserName = email
            };

            var userData =
                await _httpHelper.SendNonBaseRequest<UserData, ValidateUserRequest>(request, $"{ControllerName}/ValidateUser", false);
            if (!userData.UserIsValid)
                return false;

            // The validation token is stored as the local database key. It must be written before
            // InitializeLocalDataStoreAsync, which reads it back from secured storage.
            var didSucceed =
                await _persistedDataHelper.PersistKeyToSecuredStorageAsync("CoConMobileDBEncryptionKeyName",
                    userData.ValidationToken);
            if (!didSucceed)
                return false;

            var localStoreIsInitialized = await InitializeLocalDataStoreAsync(userData.UserId);
            if (!localStoreIsInitialized)
                return false;

            userData.LastRefreshTime = DateTime.UtcNow;
            _userDataHelper.UpdateUserData(userData);

            var userDataPersisted = _persistedDataHelper.PersistAuthData(userData);
            if (!userDataPersisted)
                return false;

            // A failed user-info fetch fails the whole sign-in, even though the auth data is
            // already persisted.
            var shouldStop = !await UpdateUserInfo();
            if (shouldStop)
                return false;

            await UpdateUserDimensions(userData);

            return true;
        }

        public async Task<bool> SignOut(bool shouldUnRegisterDevice = false)
        {
            try
            {
                // When unregistering is requested and the server call fails, sign-out stops before
                // any local state is touched.
                if (shouldUnRegisterDevice)
                {
                    var success = await UnregisterDevice();
                    if (!success)
                        return false;
                }

                // Background jobs are cancelled before the store they work on is cleared.
                _syreRaJobManager.CancelAll();

                var successfulClearLocalDataStore = _dataStorageServices.ClearLocalDataStore();
                if (!successfulClearLocalDataStore) return false;

                _userDataHelper.UpdateUserData(null);
                // These three values are read before ClearData and ClearPreferences wipe
                // everything, then written back afterwards. This is how the login email and device
                // registration survive sign-out.
                var previousEmail =
                    _persistedDataHelper.GetValueOrDefault("LoginEmail", string.Empty);

                var previousReg = _persistedDataHelper.GetObject("RegisteredMobileDevice",
                    new MobileDeviceInformation(null, default(MobileDeviceType)));

                // The environment choice is kept only while the selector is visible. Otherwise an
                // empty string is written back in its place.
                var previousEnvironment = ClientConstants.IsEnvironmentSelectorVisible
                    ? _persistedDataHelper.GetObject("EnvironmentConfig", string.Empty)
                    : string.Empty;
                
                _persistedDataHelper.ClearData();
                _persistedDataHelper.ClearPreferences();

                _persistedDataHelper.PersistValue("LoginEmail", previousEmail);
                _persistedDataHelper.PersistObject("RegisteredMobileDevice", previousReg);
                _persistedDataHelper.PersistObject("EnvironmentConfig", previousEnvironment);

                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                _analyticsService.LogException(e, null);
            }

            return false;
        }

        public async Task<bool> UpdateContractorUserInfo()
        {
            // Uses the same document id as UpdateUserInfo but its own key. Unlike that method it
            // has no try/catch, so exceptions reach the caller.
            var baseDocument = new DocumentBase
            {
                DocumentId = LaunchRepositoryConstants.UserInfoDocumentId,
                DocumentKey = "ContractorUserInfo",
                RetrievalTask = async () => await UpdateContractorUserInfoInternal()
            };

            // The storage service receives the server fetch as RetrievalTask. A blank RawContent
            // counts as failure.
            var result = await _dataStorageServices.Retrieve(baseDocument, true, true);
            if (result.RawContent.IsBlank())
                return false;

            var finalResult = JsonConvert.DeserializeObject<ContractorUserInfo>(result.RawContent);
            _userDataHelper.UpdateContractorUserInfo(finalResult);

            return true;
        }

        public async Task<bool> UpdateUserInfo()
        {
            try
            {
                var baseDocument = new DocumentBase
                {
                    DocumentId = LaunchRepositoryConstants.UserInfoDocumentId,
                    DocumentKey = "UserInfo",
                    RetrievalTask = async () => await UpdateUserInfoInternal()
                };

                var result = await _dataStorageServices.Retrieve(baseDocument, true, true);
                if (result.RawContent.IsBlank())
                    return false;

                var finalResult = JsonConvert.DeserializeObject<UserInfo>(result.RawContent);
                _userDataHelper.UpdateUserInfo(finalResult);
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                _analyticsService.LogException(e, null);
            }

            return false;
        }

        private async Task<string> UpdateContractorUserInfoInternal()
        {
            var request = _httpHelper.GetBaseRequest<BaseRequest>();
            var result = await _httpHelper.SendRequest<ContractorUserInfo, BaseRequest>(request, $"{ControllerName}/GetContractorUserInfo/{request.CurrentUserId}", true);

            // A null response becomes an empty string. Without this, JsonConvert.SerializeObject
            // would produce the text "null", which blank checks would not catch.
            if (result.IsNull())
                return string.Empty;

            return JsonConvert.SerializeObject(result);
        }

        private async Task<string> UpdateUserInfoInternal()
        {
            var request = _httpHelper.GetBaseRequest<BaseRequest>();
            var result = await _httpHelper.SendRequest<UserInfo, BaseRequest>(request,
                $"{ControllerName}/GetUserInfo/{request.CurrentUserId}", true);

            if (result.IsNull())
                return string.Empty;

            return JsonConvert.SerializeObject(result);
        }

        private async Task<bool> UnregisterDevice()
        {
            try
            {
                // With no stored registration there is nothing to unregister, and that counts as
                // success.
                var registration = _persistedDataHelper.GetObject<MobileDeviceInformation>("RegisteredMobileDevice", null);
                if (registration.IsNull())
                    return true;

                var request = _httpHelper.GetBaseRequest<RegisterDeviceRequest>();
                request.MobileDevicePNSToken = registration.DeviceToken;
                request.MobileDeviceIdentifier = _deviceInfo.DeviceId;
                request.MobileDeviceType = registration.DeviceType;
                var result = await _httpHelper.SendRequest<OperationResult, RegisterDeviceRequest>(request, 
                    $"{ControllerName}/UnregisterDevice", true);

                // Success means exactly a response whose ValidationError is false.
                return result.ValidationError == false;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                _analyticsService.LogException(e, null);
            }

            return false;
        }

        private Task UpdateUserDimensions(UserData user)
        {
            // A null user produces empty strings. Ids are formatted with invariant culture, so the
            // values do not depend on device locale.
            var dimensions = new Dictionary<string, string>()
            {
                { "UserId", user?.UserId.ToString(CultureInfo.InvariantCulture) ?? string.Empty },
                { "CurrentUserType", user?.CurrentUserType.ToString() ?? string.Empty },
                { "ContractorId", user?.ContractorId.ToString(CultureInfo.InvariantCulture) ?? string.Empty }
            };

            _analyticsService.UpdateUserDimensions(dimensions);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns false for a blank key without touching the store. It also logs and returns false
        /// on any exception, so callers see every failure as the store not opening.
        /// </summary>
        private async Task<bool> InitializeLocalDataStoreAsync(int userId)
        {
            try
            {
                var encryptionKey =
                    await _persistedDataHelper.GetValueFromSecuredStorageAsync("CoConMobileDBEncryptionKeyName");

                return !encryptionKey.IsBlank() && _dataStorageServices.InitializeLocalDataStoreForUser(encryptionKey, userId);
            }
            catch (Exception ex)
            {
                _analyticsService.LogException(ex, null);
                return false;
            }
        }
    }
}
