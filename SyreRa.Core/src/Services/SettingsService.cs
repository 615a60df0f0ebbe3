/*
 * Reads account settings and reads and updates device push notification preferences on the backend
 * through IHttpHelper. Each method builds a base request, adds parameters such as the device id
 * from IDevice, and sends it to a route. The accounting, contact, community and URL reads use the
 * overridden Settings controller, while branding and every notification call use
 * base.ControllerName and so go to ServiceBase's prefix. The update methods share one pattern: the
 * OperationResult reply becomes true only when ValidationError is false and ValidationErrorList is
 * empty, apart from their early returns. The NotificationSettingId from
 * GetPushNotificationSettings feeds most of the other notification calls.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Http;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Requests;
using SyreRa.Core.Entities.Requests.Notifications;
using SyreRa.Core.Entities.Responses;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Entities.Responses.Settings;
using SyreRa.Core.Entities.Responses.SettingsNotification;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyreRa.Core.Services
{
    public class SettingsService : ServiceBase, ISettingsService
    {
        private readonly IAnalyticsService _analyticsService;
        private readonly IDevice _device;
        private readonly IHttpHelper _httpHelper;

        /// <summary>
        /// This override applies only where ControllerName is read without base.; for example,
        /// GetAccountingSettings posts to Settings/GetAccountingSettings.
        /// </summary>
        protected override string ControllerName
        {
            get
            {
                return "Settings";
            }
        }

        public SettingsService(IAnalyticsService analyticsService, IDevice device, IHttpHelper httpHelper)
        {
            _analyticsService = analyticsService;
            _device = device;
            _httpHelper = httpHelper;
        }

        public async Task<AccountingSettings> GetAccountingSettings()
        {
            var request = _httpHelper.GetBaseRequest<BaseRequest>();
            return await _httpHelper.SendRequest<AccountingSettings, BaseRequest>(request, ControllerName + "/GetAccountingSettings", true);
        }

        public async Task<BrandingSettingsResult> GetBranding()
        {
            // The project group request type is used here with only MobileDeviceIdentifier set; no
            // project group fields are filled in.
            var request = _httpHelper.GetBaseRequest<DevicePushNotificationProjectGroupRequest>();
            request.MobileDeviceIdentifier = _device.DeviceId;

            // base.ControllerName skips the Settings override, so this route is ServiceBase's
            // prefix followed by /GetContractorBrandingInfoForUser.
            return await _httpHelper.SendRequest<BrandingSettingsResult, DevicePushNotificationProjectGroupRequest>(request, base.ControllerName + "/GetContractorBrandingInfoForUser", true);
        }

        public async Task<ContactSettings> GetContactSettings()
        {
            var request = _httpHelper.GetBaseRequest<BaseRequest>();
            return await _httpHelper.SendRequest<ContactSettings, BaseRequest>(request, ControllerName + "/GetContactSettings", true);
        }

        public async Task<string> GetZenDeskUrl()
        {
            var request = _httpHelper.GetBaseRequest<BaseRequest>();
            // The typed overload is asked for a string result here, so the helper produces the URL
            // value rather than a settings object.
            return await _httpHelper.SendRequest<string, BaseRequest>(request, ControllerName + "/GetZenDeskUrl", true);
        }

        public async Task<CommunitySettings> GetCommunitySettings()
        {
            var request = _httpHelper.GetBaseRequest<BaseRequest>();

            return await _httpHelper.SendRequest<CommunitySettings, BaseRequest>(request, ControllerName + "/GetCommunitySettings", true);
        }

        public async Task<GetConversationNotificationResponse> GetConversationNotification(DevicePushNotificationSettingsResult notificationSettings, NotificationAssociationType notificationAssociationType, int threadId)
        {
            var request = _httpHelper.GetBaseRequest<GetConversationNotificationRequest>();
            request.AssociationId = threadId;
            request.NotificationAssociationType = notificationAssociationType;
            // notificationSettings must not be null, because its NotificationSettingId is read
            // without a check. threadId is sent as the association id for the given association
            // type.
            request.NotificationSettingId = notificationSettings.NotificationSettingId;

            return await _httpHelper.SendRequest<GetConversationNotificationResponse, GetConversationNotificationRequest>(request, base.ControllerName + "/GetConversationPushNotificationSettings", true);
        }

        public async Task<GetProjectNotificationResponse> GetProjectNotification(DevicePushNotificationSettingsResult notificationSettings, int projectId)
        {
            var request = _httpHelper.GetBaseRequest<GetProjectNotificationRequest>();
            request.NotificationSettingId = notificationSettings.NotificationSettingId;
            request.ProjectId = projectId;
            return await _httpHelper.SendRequest<GetProjectNotificationResponse, GetProjectNotificationRequest>(request, base.ControllerName + "/GetProjectPushNotificationSettings", true);
        }

        public async Task<DevicePushNotificationSettingsResult> GetPushNotificationSettings()
        {
            var request = _httpHelper.GetBaseRequest<DevicePushNotificationSettingsRequest>();

            request.MobileDeviceIdentifier = _device.DeviceId;

            return await _httpHelper.SendRequest<DevicePushNotificationSettingsResult, DevicePushNotificationSettingsRequest>(request, base.ControllerName + "/GetDevicePushNotificationSettings", true);
        }

        public async Task<bool> ResetNotificationSettings(MobileDeviceInformation deviceInfo)
        {
            // A device that reports the debug token is treated as already reset: the method
            // returns true and sends no request.
            if (deviceInfo.DeviceToken == "DebugDeviceToken") return true;

            var request = _httpHelper.GetBaseRequest<RegisterDeviceRequest>();

            request.MobileDeviceIdentifier = _device.DeviceId;
            request.MobileDevicePNSToken = deviceInfo.DeviceToken;
            request.MobileDeviceType = deviceInfo.DeviceType;

            var resetResult = await _httpHelper.SendRequest<OperationResult, RegisterDeviceRequest>(request, base.ControllerName + "/ClearCustomPushNotificationSettings", true);
            // A validation flag or any listed error becomes false; the error details are not
            // passed back to the caller.
            if (resetResult.ValidationError || !resetResult.ValidationErrorList.IsEmpty())
                return false;

            return true;
        }

        public async Task<bool> UpdateConversationNotification(DevicePushNotificationSettingsResult notificationSettings, NotificationAssociationType notificationAssociationType, int threadId, int projectId, bool isNotificationEnabled)
        {
            var request = _httpHelper.GetBaseRequest<UpdateConversationNotificationRequest>();
            request.AssociationId = threadId;
            request.AssociationTypeId = notificationAssociationType;
            request.NotificationSettingId = notificationSettings.NotificationSettingId;
            // The enabled flag becomes a one-item trigger list: false gives [Disabled] and true
            // gives [Enabled].
            request.NotificationTriggerTypeList = !isNotificationEnabled ? new List<NotificationTriggerType> { NotificationTriggerType.Disabled } : new List<NotificationTriggerType> { NotificationTriggerType.Enabled };
            request.ProjectId = projectId;

            var updateConversationNotificationResult = await _httpHelper.SendRequest<OperationResult, UpdateConversationNotificationRequest>(request, base.ControllerName + "/UpdateConversationPushNotificationCustomSettings", true);
            if (updateConversationNotificationResult.ValidationError || !updateConversationNotificationResult.ValidationErrorList.IsEmpty())
                return false;

            return true;
        }

        public async Task<bool> UpdateNotificationTriggerType(List<NotificationTriggerType> notificationTriggerTypeList, DevicePushNotificationSettingsResult notificationSettings)
        {
            // The IsNull check returns false before any request is built, so no call is made
            // without a setting id.
            if (notificationSettings.IsNull()) return false;

            var request = _httpHelper.GetBaseRequest<DevicePushNotificationTriggerTypeRequest>();
            request.NotificationSettingId = notificationSettings.NotificationSettingId;
            request.NotificationTriggerTypeList = notificationTriggerTypeList;

            var updateNotificationTriggerTypeResult = await _httpHelper.SendRequest<OperationResult, DevicePushNotificationTriggerTypeRequest>(request, base.ControllerName + "/UpdateDevicePushNotificationTriggerType", true);

            if (updateNotificationTriggerTypeResult.ValidationError || !updateNotificationTriggerTypeResult.ValidationErrorList.IsEmpty())
                return false;

            return true;
        }

        public async Task<bool> UpdateProjectNotification(DevicePushNotificationSettingsResult notificationSettings, int projectId, List<NotificationTriggerType> notificationTriggerTypeList)
        {
            var request = _httpHelper.GetBaseRequest<UpdateProjectNotificationRequest>();
            // Callers must pass a non-null notificationSettings, because its id is read directly
            // here.
            request.NotificationSettingId = notificationSettings.NotificationSettingId;
            request.ProjectId = projectId;
            request.NotificationTriggerTypeList = notificationTriggerTypeList;

            var updateProjectNotificationResult = await _httpHelper.SendRequest<OperationResult, UpdateProjectNotificationRequest>(request, base.ControllerName + "/UpdateProjectPushNotificationCustomSettings", true);
            if (updateProjectNotificationResult.ValidationError || !updateProjectNotificationResult.ValidationErrorList.IsEmpty())
                return false;

            return true;
        }

        public async Task<bool> UpdatePushNotificationProjectGroup(ProjectGroup projectGroup)
        {
            var request = _httpHelper.GetBaseRequest<DevicePushNotificationProjectGroupRequest>();

            request.MobileDeviceIdentifier = _device.DeviceId;
            // The source type is derived from the group by ToNotificationSourceType and sent
            // together with the group's ContractorProjectGroupId for this device id.
            request.NotificationSourceType = projectGroup.ToNotificationSourceType();
            request.ProjectGroupId = projectGroup.ContractorProjectGroupId;

            var updatePushNotificationProjectGroupResult = await _httpHelper.SendRequest<OperationResult, DevicePushNotificationProjectGroupRequest>(request, base.ControllerName + "/UpdateDevicePushDefaultProjectSetting", true);
            if (updatePushNotificationProjectGroupResult.ValidationError || !updatePushNotificationProjectGroupResult.ValidationErrorList.IsEmpty())
                return false;

            return true;
        }

        public async Task<bool> UpdatePushNotificationSettings(bool pauseNotifications)
        {
            var request = _httpHelper.GetBaseRequest<DevicePushNotificationPauseRequest>();

            request.MobileDeviceIdentifier = _device.DeviceId;
            // pauseNotifications is sent as Paused for the current device id, and the reply maps
            // to a bool the same way as in the other updates.
            request.Paused = pauseNotifications;

            var updatePushNotificationSettingsResult = await _httpHelper.SendRequest<OperationResult, DevicePushNotificationPauseRequest>(request, base.ControllerName + "/UpdateDevicePushNotificationPause", true);

            if (updatePushNotificationSettingsResult.ValidationError || !updatePushNotificationSettingsResult.ValidationErrorList.IsEmpty())
                return false;

            return true;
        }
    }
}
