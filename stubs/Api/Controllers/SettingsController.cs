// Stand-in for the back-end server's Settings controller: the contractor's accounting, contact,
// community and help settings, branding, and each device's push-notification settings. The app's
// SettingsService posts the branding and notification actions under CoConMobileApp/ (its
// base.ControllerName), so they are mapped there.
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Requests;
using SyreRa.Core.Entities.Requests.Notifications;
using SyreRa.Core.Entities.Responses;
using SyreRa.Core.Entities.Responses.Settings;
using SyreRa.Core.Entities.Responses.SettingsNotification;

namespace SyreRa.Api.Controllers
{
    /// <summary>
    /// Routes of Settings/ and the notification actions under CoConMobileApp/. Contractor settings
    /// are the contractor's "AccountingSettings", "ContactSettings", "CommunitySettings",
    /// "Branding" and "ZenDeskUrl"; device settings are kept in "deviceSettings" and custom
    /// project or conversation settings in "customNotifications".
    /// </summary>
    public static class SettingsController
    {
        const string S = "Settings/", C = "CoConMobileApp/";

        /// <summary>
        /// Maps the controller's routes.
        /// </summary>
        public static void Map(WebApplication app)
        {
            #region Contractor settings

            app.Post<BaseRequest>(S + "GetAccountingSettings", (r, c) =>
            {
                AccountingSettings settings = (c.Contractor["AccountingSettings"] as JObject)?.ToObject<AccountingSettings>() ?? new AccountingSettings();
                settings.AccountingCodeList ??= new List<GenericListItem>();
                settings.ContractorUnitOfMeasureList ??= new List<GenericListItem>();
                settings.VarianceCodeList ??= new List<GenericListItem>();
                settings.CostTypesList ??= new List<GenericListItem>();
                return settings;
            });

            app.Post<BaseRequest>(S + "GetContactSettings", (r, c) =>
            {
                ContactSettings settings = (c.Contractor["ContactSettings"] as JObject)?.ToObject<ContactSettings>() ?? new ContactSettings();
                settings.LeadRatings ??= new List<GenericListItem>();
                settings.LeadSources ??= new List<GenericListItem>();
                settings.LeadStages ??= new List<GenericListItem>();
                settings.LeadProjectTypes ??= new List<GenericListItem>();
                settings.ActiveUsers = c.Users(u => Caller.TypeOf(u) is UserType.Contractor or UserType.Admin && ((bool?)u["IsActive"] ?? true))
                    .Select((u, i) => new GenericListItem { ItemId = Store.Int(u, "UserOId"), ItemText = Caller.NameOf(u), DisplayOrder = i, IsDefault = Store.Int(u, "UserOId") == c.UserId }).ToList();
                settings.ContactTypes = ((c.Contractor["ContactTypes"] as JObject)?.ToObject<Dictionary<int, string>>() ?? new Dictionary<int, string>())
                    .Select((t, i) => new GenericListItem { ItemId = t.Key, ItemText = t.Value, DisplayOrder = i }).ToList();
                return settings;
            });

            app.Post<BaseRequest>(S + "GetZenDeskUrl", (r, c) => (string)c.Contractor["ZenDeskUrl"] ?? string.Empty);

            app.Post<BaseRequest>(S + "GetCommunitySettings", (r, c) =>
                (c.Contractor["CommunitySettings"] as JObject)?.ToObject<CommunitySettings>() ?? new CommunitySettings());

            app.Post<DevicePushNotificationProjectGroupRequest>(C + "GetContractorBrandingInfoForUser", (r, c) =>
            {
                BrandingSettingsResult branding = (c.Contractor["Branding"] as JObject)?.ToObject<BrandingSettingsResult>() ?? new BrandingSettingsResult();
                branding.HasBranding = c.Contractor["Branding"] is JObject;
                branding.ContractorDisplayName ??= (string)c.Contractor["ContractorName"];
                return branding;
            });

            #endregion

            #region Push notifications

            app.Post<DevicePushNotificationSettingsRequest>(C + "GetDevicePushNotificationSettings", (r, c) =>
                Device(c, r.MobileDeviceIdentifier).ToObject<DevicePushNotificationSettingsResult>());

            app.Post<DevicePushNotificationPauseRequest>(C + "UpdateDevicePushNotificationPause", (r, c) =>
            {
                JObject device = Device(c, r.MobileDeviceIdentifier);
                device["NotificationPaused"] = r.Paused;
                return Replies.Ok(Store.Int(device, "NotificationSettingId"));
            });

            app.Post<DevicePushNotificationProjectGroupRequest>(C + "UpdateDevicePushDefaultProjectSetting", (r, c) =>
            {
                JObject device = Device(c, r.MobileDeviceIdentifier);
                bool knownGroup = (c.Contractor["ProjectGroups"] as JArray ?? new JArray()).Any(g => Store.Int((JObject)g, "ContractorProjectGroupId") == r.ProjectGroupId);
                if (r.NotificationSourceType == NotificationSourceType.ProjectGroup && !knownGroup) return Replies.Failed();
                device["NotificationSourceType"] = (int)r.NotificationSourceType;
                device["NotificationProjectGroupId"] = r.ProjectGroupId;
                return Replies.Ok(Store.Int(device, "NotificationSettingId"));
            });

            app.Post<DevicePushNotificationTriggerTypeRequest>(C + "UpdateDevicePushNotificationTriggerType", (r, c) =>
            {
                JObject device = Setting(c, r.NotificationSettingId);
                device["NotificationTriggerTypeList"] = JArray.FromObject(r.NotificationTriggerTypeList ?? new List<NotificationTriggerType>());
                return Replies.Ok(r.NotificationSettingId);
            });

            app.Post<RegisterDeviceRequest>(C + "ClearCustomPushNotificationSettings", (r, c) =>
            {
                int settingId = Store.Int(Device(c, r.MobileDeviceIdentifier), "NotificationSettingId");
                c.Store.Where("customNotifications", n => Store.Int(n, "NotificationSettingId") == settingId).ForEach(n => n.Remove());
                return Replies.Ok(settingId);
            });

            app.Post<GetProjectNotificationRequest>(C + "GetProjectPushNotificationSettings", (r, c) =>
            {
                c.Project(r.ProjectId);
                return new GetProjectNotificationResponse
                {
                    ProjectId = r.ProjectId,
                    NotificationSettingId = r.NotificationSettingId,
                    NotificationTriggerTypeList = Triggers(c, r.NotificationSettingId, "Project", r.ProjectId, NotificationAssociationType.None)
                };
            });

            app.Post<UpdateProjectNotificationRequest>(C + "UpdateProjectPushNotificationCustomSettings", (r, c) =>
            {
                c.Project(r.ProjectId);
                SaveCustom(c, r.NotificationSettingId, "Project", r.ProjectId, NotificationAssociationType.None, r.ProjectId, r.NotificationTriggerTypeList);
                return Replies.Ok(r.NotificationSettingId);
            });

            app.Post<GetConversationNotificationRequest>(C + "GetConversationPushNotificationSettings", (r, c) => new GetConversationNotificationResponse
            {
                AssociationId = r.AssociationId,
                NotificationAssociationType = r.NotificationAssociationType,
                NotificationSettingId = r.NotificationSettingId,
                // A thread has only its own on/off setting, which the app reads as on when there is
                // none yet or when it holds Comment; the app turns it on by saving Enabled.
                NotificationTriggerTypeList = (Custom(c, r.NotificationSettingId, "Conversation", r.AssociationId, r.NotificationAssociationType)?["NotificationTriggerTypeList"]
                    ?.ToObject<List<NotificationTriggerType>>() ?? new List<NotificationTriggerType>())
                    .Select(t => t == NotificationTriggerType.Enabled ? NotificationTriggerType.Comment : t).ToList()
            });

            app.Post<UpdateConversationNotificationRequest>(C + "UpdateConversationPushNotificationCustomSettings", (r, c) =>
            {
                c.Project(r.ProjectId);
                SaveCustom(c, r.NotificationSettingId, "Conversation", r.AssociationId, r.AssociationTypeId, r.ProjectId, r.NotificationTriggerTypeList);
                return Replies.Ok(r.NotificationSettingId);
            });

            #endregion
        }

        #region Helpers

        /// <summary>
        /// The caller's settings for a device, created with defaults on first use.
        /// </summary>
        static JObject Device(Caller c, string deviceId)
        {
            JObject device = c.Store.Where("deviceSettings", d => Store.Int(d, "CurrentUserId") == c.UserId && (string)d["MobileDeviceIdentifier"] == deviceId).FirstOrDefault();
            return device ?? c.Store.Save("deviceSettings", "NotificationSettingId", new DevicePushNotificationSettingsResult
            {
                CurrentUserId = c.UserId,
                MobileDeviceIdentifier = deviceId,
                HideProjectSelector = !c.IsContractorUser,
                NotificationSourceType = NotificationSourceType.All,
                NotificationTriggerTypeList = new List<NotificationTriggerType> { NotificationTriggerType.All }
            });
        }

        /// <summary>
        /// One of the caller's device settings; 404 for another user's.
        /// </summary>
        static JObject Setting(Caller c, int settingId)
        {
            JObject setting = c.Store.Find("deviceSettings", "NotificationSettingId", settingId);
            if (setting == null || Store.Int(setting, "CurrentUserId") != c.UserId) throw new ApiException(404);
            return setting;
        }

        static JObject Custom(Caller c, int settingId, string kind, int associationId, NotificationAssociationType type)
        {
            return c.Store.Where("customNotifications", n => Store.Int(n, "NotificationSettingId") == settingId && (string)n["Kind"] == kind
                && Store.Int(n, "AssociationId") == associationId && Store.Int(n, "NotificationAssociationType") == (int)type).FirstOrDefault();
        }

        /// <summary>
        /// The custom triggers for a project, else the device's own.
        /// </summary>
        static List<NotificationTriggerType> Triggers(Caller c, int settingId, string kind, int associationId, NotificationAssociationType type)
        {
            JToken triggers = Custom(c, settingId, kind, associationId, type)?["NotificationTriggerTypeList"] ?? Setting(c, settingId)["NotificationTriggerTypeList"];
            return triggers?.ToObject<List<NotificationTriggerType>>() ?? new List<NotificationTriggerType>();
        }

        static void SaveCustom(Caller c, int settingId, string kind, int associationId, NotificationAssociationType type, int projectId, List<NotificationTriggerType> triggers)
        {
            Setting(c, settingId);
            Custom(c, settingId, kind, associationId, type)?.Remove();
            c.Store.Items("customNotifications").Add(new JObject
            {
                ["NotificationSettingId"] = settingId,
                ["Kind"] = kind,
                ["AssociationId"] = associationId,
                ["NotificationAssociationType"] = (int)type,
                ["ProjectId"] = projectId,
                ["NotificationTriggerTypeList"] = JArray.FromObject(triggers ?? new List<NotificationTriggerType>())
            });
        }

        #endregion
    }
}
