// Stand-in for the back-end server's Projects controller: project lists, overview, info,
// milestones, counts, permissions and upload settings. The app's ProjectClientService posts most
// list actions under CoConMobileApp/ (its base.ControllerName), so they are mapped there.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Requests;
using SyreRa.Core.Entities.Requests.Projects;
using SyreRa.Core.Entities.Requests.Projects.Shared;
using SyreRa.Core.Entities.Responses.Authentication;
using SyreRa.Core.Entities.Responses.Authorization;
using SyreRa.Core.Entities.Responses.Events;
using SyreRa.Core.Entities.Responses.Menus;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Entities.Responses.Projects.Overview;
using SyreRa.Core.Entities.Responses.Projects.Shared;

namespace SyreRa.Api.Controllers
{
    /// <summary>
    /// Routes of Projects/ and b/Projects/, and the project actions posted under CoConMobileApp/.
    /// </summary>
    public static class ProjectsController
    {
        const string P = "Projects/", C = "CoConMobileApp/";

        /// <summary>
        /// Maps the controller's routes.
        /// </summary>
        public static void Map(WebApplication app)
        {
            #region Lists

            app.Post<ProjectsListRequest>(C + "GetProjectsForUserBasicInfoList", (r, c) =>
                Filter(c, r.ProjectStatusFilterList, r.FilterProjectGroup, r.ProjectGroupIdToFilter).Select(p => BasicInfo(c, p)).ToList());

            app.Post<ProjectsListRequest>(C + "GetProjectsWithContractorBasicInfoList", (r, c) =>
                Filter(c, r.ProjectStatusFilterList, false, 0).Select(p => BasicInfo(c, p)).ToList());

            app.Post<ProjectsStatusInfoRequest>(C + "GetProjectsForUserTotalsCountInfoList", (r, c) =>
                c.Projects().Where(p => r.ProjectIdList == null || r.ProjectIdList.Contains(Store.Int(p, "ProjectId"))).Select(p =>
                {
                    ProjectCountInfo counts = Counts(c, p);
                    return new ProjectStatusInfo
                    {
                        ProjectId = counts.ProjectId,
                        ProjectName = counts.ProjectName,
                        TotalApprovalsCount = counts.ChangeOrdersAwaitingApprovalCount,
                        TotalOverdueCount = counts.ToDoOverdueCount + counts.ScheduleOverdueCount + counts.SelectionOverdueCount + counts.QuestionOverdueCount + counts.WarrantyOverdueCount,
                        TotalUpdateCount = counts.MessageUpdateCount + counts.QuestionUpdateCount + counts.ToDoUpdateCount + counts.ScheduleUpdateCount + counts.SelectionUpdateCount
                            + counts.WarrantyUpdateCount + counts.ChangeOrderUpdateCount + counts.PhotoUpdateCount + counts.FileUpdateCount + counts.PurchaseOrderUpdateCount + counts.JobLogUpdateCount
                    };
                }).ToList());

            app.Post<ProjectAndLatestConversationRequest>(C + "GetProjectAndLatestConversationList", (r, c) =>
                Filter(c, r.ProjectStatusFilterList, r.FilterProjectGroup, r.ProjectGroupIdToFilter).Select(p =>
                {
                    JObject latest = c.Store.Where("comments", m => Store.Int(m, "ProjectId") == Store.Int(p, "ProjectId") && c.CanSeeItem(m))
                        .OrderBy(m => (DateTime?)m["CommentDateTime"]).LastOrDefault();
                    if (latest == null) return null;
                    CommentType type = CoConMobileAppController.Type(latest);
                    return new ProjectAndLatestConversations
                    {
                        AssociatedItemName = CoConMobileAppController.ItemName(c.Store, type, Store.Int(latest, "CommentFK")),
                        CommentDateTime = (DateTime?)latest["CommentDateTime"] ?? default,
                        CommentText = (string)latest["CommentText"],
                        CommentType = type,
                        PrimaryPhotoFilename = (string)p["PrimaryPhotoFilename"],
                        PrimaryPhotoUri = (string)p["PrimaryPhotoUri"],
                        ProjectId = Store.Int(p, "ProjectId"),
                        ProjectName = (string)p["Name"],
                        Status = Status(p),
                        UserInfoData = c.InfoOf(Store.Int(latest, "UserOId"))
                    };
                }).Where(v => v != null).OrderByDescending(v => v.CommentDateTime).ToList());

            app.Post<BaseRequest>(C + "GetContractorProjectGroups", (r, c) =>
                (c.Contractor["ProjectGroups"] as JArray)?.ToObject<List<ProjectGroup>>() ?? new List<ProjectGroup>());

            #endregion

            #region One project

            app.Post<ProjectCountInfoRequest>(C + "GetProjectCountInfo", (r, c) => Counts(c, c.Project(r.ProjectId)));

            app.Post<ProjectAssignablePartnerListRequest>(C + "GetProjectAssignablePartnerList", (r, c) =>
                c.ProjectUsers(c.Project(r.ProjectId), "PartnerIds").Where(u => r.IncludeInactiveUsers || ((bool?)u["IsActive"] ?? true)).Select(Caller.AssignableOf).ToList());

            app.Post<ProjectClientListRequest>(C + "GetProjectClientList", (r, c) =>
                c.ProjectUsers(c.Project(r.ProjectId), "ClientIds").Select(Caller.InfoOf).ToList());

            app.Post<ProjectEntitiesInfoListRequest>(C + "GetProjectEntitiesInfoList", (r, c) =>
            {
                c.Project(r.ProjectId);
                bool Of(JObject item) => Store.Int(item, "ProjectId") == r.ProjectId;
                var entities = new List<ProjectEntity> { new ProjectEntity { ItemId = r.ProjectId, ItemName = "Messages", ItemType = ItemType.Message } };
                entities.AddRange(c.Store.Where("todos", Of).Select(t => new ProjectEntity
                {
                    ItemId = Store.Int(t, "ToDoItemId"),
                    ItemName = (string)t["Name"],
                    ItemType = t["ToDoItemType"]?.ToObject<ToDoItemType>() == ToDoItemType.Warranty ? ItemType.WarrantyItem : ItemType.ToDoItem
                }));
                entities.AddRange(c.Store.Where("scheduleTasks", Of).Select(t => new ProjectEntity { ItemId = Store.Int(t, "TaskOID"), ItemName = (string)t["TaskName"], ItemType = ItemType.PublishedTask }));
                entities.AddRange(c.Store.Where("questions", Of).Select(q => new ProjectEntity { ItemId = Store.Int(q, "QuestionId"), ItemName = (string)q["QuestionText"], ItemType = ItemType.Question }));
                entities.AddRange(c.Store.Where("selections", Of).Select(s => new ProjectEntity
                {
                    ItemId = Store.Int(s, "SelectionId"),
                    ItemName = (string)s["Name"],
                    ItemType = ItemType.SelectionItem,
                    SelectionCategoryName = (string)c.Store.Find("selectionCategories", "ItemId", Store.Int(s, "CategoryId"))?["Name"]
                }));
                entities.AddRange(c.Store.Where("changeOrders", Of).Select(o => new ProjectEntity { ItemId = Store.Int(o, "ChangeOrderOId"), ItemName = (string)o["Name"], ItemType = ItemType.ApprovalDocument }));
                entities.AddRange(c.Store.Where("purchaseOrders", p => Store.Int(p, "ProjectOId") == r.ProjectId).Select(o => new ProjectEntity { ItemId = Store.Int(o, "PurchaseOrderId"), ItemName = (string)o["Title"], ItemType = ItemType.PurchaseOrder }));
                // The compose and move-comment menus ask for these kinds under names of their own.
                List<ItemType> kinds = r.ItemTypeList?.Select(t => t switch
                {
                    ItemType.To_Dos => ItemType.ToDoItem,
                    ItemType.Current_Selections => ItemType.SelectionItem,
                    ItemType.Purchase_Orders => ItemType.PurchaseOrder,
                    _ => t
                }).ToList();
                return entities.Where(e => kinds == null || !kinds.Any() || kinds.Contains(e.ItemType)).ToList();
            });

            app.Post<PublishedScheduleTaskBasicInfoListRequest>(C + "GetPublishedScheduleTaskBasicInfoList", (r, c) =>
            {
                c.Project(r.ProjectId);
                return ScheduleController.Tasks(c, r.ProjectId).Select(ScheduleController.BasicInfo).ToList();
            });

            app.Post<TodoItemBasicInfoListRequest>(C + "GetTodoItemBasicInfoList", (r, c) =>
            {
                c.Project(r.ProjectId);
                return c.Store.Where("todos", t => Store.Int(t, "ProjectId") == r.ProjectId
                        && (r.ToDoItemStatusList == null || !r.ToDoItemStatusList.Any() || r.ToDoItemStatusList.Contains(t["Status"]?.ToObject<ToDoStatus>() ?? default))
                        && (r.ToDoItemTypeList == null || !r.ToDoItemTypeList.Any() || r.ToDoItemTypeList.Contains(t["ToDoItemType"]?.ToObject<ToDoItemType>() ?? default)))
                    .Select(t => t.ToObject<TodoItemBasicInfo>()).ToList();
            });

            app.Post<ProjectOverviewRequest>("b/" + P + "GetProjectOverview", (r, c) =>
            {
                JObject project = c.Project(r.ProjectId);
                UserPermissions permissions = c.Permissions;
                List<int> features = FeatureFlagController.Features(c).Where(f => f.IsEnabled).Select(f => f.FeatureId).ToList();
                var menu = (c.Contractor["ProjectMenu"] as JArray ?? new JArray()).OfType<JObject>().Where(m =>
                    c.SeesMenuItem(m)
                    && (!((bool?)m["NeedsFinancials"] ?? false) || permissions.CanViewFinancials || (c.IsClient && ((bool?)project["IsBudgetVisibleToClients"] ?? false)))
                    && (m["FeatureId"] == null || features.Contains(Store.Int(m, "FeatureId"))));
                return new ProjectOverview
                {
                    MenuItems = menu.Select(m =>
                    {
                        MenuItem item = m.ToObject<MenuItem>();
                        item.WebAppUrl = string.Format(item.WebAppUrl ?? string.Empty, r.ProjectId);
                        return item;
                    }).ToList(),
                    ProjectId = r.ProjectId,
                    ProjectCurrencySymbol = (string)project["CurrencySymbol"] ?? (string)c.Contractor["CurrencySymbol"] ?? "$",
                    ProjectDateFormat = c.Contractor["DateFormat"]?.ToObject<DateFormat>() ?? default,
                    FinancialStructure = project["FinancialStructure"]?.ToObject<ProjectFinancialStructure>() ?? default
                };
            });

            app.Post<ProjectOverviewRequest>(P + "GetProjectInfo", (r, c) =>
            {
                JObject project = c.Project(r.ProjectId);
                ProjectInfo info = project.ToObject<ProjectInfo>();
                ProjectUserInfo UserOf(JObject u) => new ProjectUserInfo { DisplayName = Caller.NameOf(u), AvatarText = (string)u["AvatarText"], UserOId = Store.Int(u, "UserOId"), PhotoName = (string)u["PhotoName"] };
                info.Clients = c.ProjectUsers(project, "ClientIds").Select(UserOf).ToList();
                info.ClearUpdatesUserInfo = UserOf(c.User);
                return info;
            });

            app.Post<ProjectOverviewRequest>(P + "GetProjectMilestoneTasks", (r, c) =>
            {
                JObject project = c.Project(r.ProjectId);
                List<JObject> milestones = ScheduleController.Tasks(c, r.ProjectId).Where(t => (bool?)t["IsMilestone"] ?? false).ToList();
                return new ProjectMilestonesInfo
                {
                    ContractorDateFormat = c.Contractor["DateFormat"]?.ToObject<DateFormat>() ?? default,
                    IsProgressSectionVisible = milestones.Any(),
                    IsFullProgressVisible = c.IsContractorUser || ((bool?)project["IsFullProgressVisibleToClients"] ?? false),
                    PublishedTaskInfoList = milestones.Select(t => new PublishedTaskInfo
                    {
                        Name = (string)t["TaskName"],
                        StartDate = ((DateTime?)t["StartDate"])?.ToString("M/d/yyyy h:mm:ss tt", CultureInfo.InvariantCulture),
                        FinishDate = ((DateTime?)t["FinishDate"])?.ToString("M/d/yyyy h:mm:ss tt", CultureInfo.InvariantCulture),
                        PercentComplete = Store.Int(t, "PercentComplete"),
                        ProjectId = r.ProjectId,
                        SequenceNumber = Store.Int(t, "SequenceNumber"),
                        PublishedTaskId = Store.Int(t, "TaskOID"),
                        WorkDays = Store.Int(t, "WorkDays")
                    }).ToList()
                };
            });

            app.Post<ProjectOverviewRequest>(P + "GetClientPermissionsForProject", (r, c) =>
            {
                JObject project = c.Project(r.ProjectId);
                return new ProjectClientPermissions
                {
                    ProjectId = r.ProjectId,
                    IsScheduleCalendarVisibleToClients = (bool?)project["IsScheduleCalendarVisibleToClients"] ?? false,
                    IsGanttScheduleVisibleToClients = (bool?)project["IsGanttScheduleVisibleToClients"] ?? false
                };
            });

            app.Post<ProjectFeatureEventHistoryRequest>(P + "GetProjectFeatureEventHistory", (r, c) =>
                c.Store.Where("events", e => Store.Int(e, "AssociationId") == r.AssociationId && (e["EventAssociationType"]?.ToObject<EventAssociationType>() ?? default) == r.EventAssociationType
                        && c.CanSee(c.Store.Find("projects", "ProjectId", Store.Int(e, "ProjectId"))) && c.CanSeeItem(e))
                    .Select(e => e.ToObject<EventHistoryItem>()).ToList());

            app.Post<MediaSupportedExtensionRequest>(P + "GetUserFileUploadSettings", (r, c) =>
            {
                JObject project = c.Project(r.ProjectId);
                MediaVisibilitySettings visibility = (c.Contractor["MediaVisibility"] as JObject)?.ToObject<MediaVisibilitySettings>() ?? new MediaVisibilitySettings();
                if (!Store.Ints(project, "ClientIds").Any() || !c.IsContractorUser) visibility.ClientUserFileVisibilityType = MediaVisibilityType.NotAvailable;
                if (!Store.Ints(project, "PartnerIds").Any() || !c.IsContractorUser) visibility.PartnerUserFileVisibilityType = MediaVisibilityType.NotAvailable;
                return new MediaSupportedExtensionResponse
                {
                    ProjectId = r.ProjectId,
                    MediaAssociationType = r.UserFileAssociationType,
                    // Served as the app compares them: ".pdf".
                    SupportedMediaExtensions = ((c.Contractor["SupportedFileExtensions"] as JArray)?.ToObject<List<string>>() ?? new List<string>()).Select(e => "." + e.TrimStart('.')).ToList(),
                    MediaVisibilityUserSettings = visibility,
                    MediaLabelsList = FilesServiceController.Labels(c),
                    HasPhotosWithLabels = FilesServiceController.Photos(c, r.ProjectId).Any(p => (p["MobileLabelDtoList"] as JArray)?.Count > 0)
                };
            });

            #endregion
        }

        #region Helpers

        /// <summary>
        /// The project's status.
        /// </summary>
        public static ProjectStatus Status(JObject project) => project["Status"]?.ToObject<ProjectStatus>() ?? default;

        /// <summary>
        /// A project as the list DTO.
        /// </summary>
        public static ProjectBasicInfo BasicInfo(Caller c, JObject project)
        {
            ProjectBasicInfo info = project.ToObject<ProjectBasicInfo>();
            info.ContractorName = (string)c.Store.Find("contractors", "ContractorId", info.ContractorId)?["ContractorName"];
            return info;
        }

        /// <summary>
        /// The caller's projects in the phase of one of the statuses (all when none given or All is
        /// among them) and in the group.
        /// </summary>
        static List<JObject> Filter(Caller c, List<ProjectStatus> statuses, bool filterGroup, int groupId)
        {
            bool all = statuses == null || !statuses.Any() || statuses.Contains(ProjectStatus.All);
            return c.Projects().Where(p => (all || statuses.Select(Phase).Contains(Phase(Status(p))))
                && (!filterGroup || Store.Int(p, "ProjectGroupId") == groupId)).ToList();
        }

        /// <summary>
        /// The phase (Prospect, Active, Warranty or Archived) a status belongs to: the app's
        /// filters name the phases by other names too (e.g. PreConstruction, Construction, Closed).
        /// </summary>
        static ProjectStatus Phase(ProjectStatus status) => status switch
        {
            ProjectStatus.PreConstruction or ProjectStatus.Prospective or ProjectStatus.Lead or ProjectStatus.Bid or ProjectStatus.Estimate or ProjectStatus.FilterPending => ProjectStatus.Prospect,
            ProjectStatus.Construction or ProjectStatus.Accepted => ProjectStatus.Active,
            ProjectStatus.Closed or ProjectStatus.Other or ProjectStatus.CompletedProportionally => ProjectStatus.Warranty,
            ProjectStatus.Lost or ProjectStatus.Template => ProjectStatus.Archived,
            _ => status
        };

        /// <summary>
        /// The project's counters: updates are items by other users since the caller's previous
        /// sign-in; overdue and upcoming are open items whose date is before today or within a week.
        /// </summary>
        public static ProjectCountInfo Counts(Caller c, JObject project)
        {
            int projectId = Store.Int(project, "ProjectId");
            DateTime since = (DateTime?)c.User["PreviousLoginDate"] ?? DateTime.MinValue;
            DateTime today = DateTime.Today;
            bool Of(JObject item) => Store.Int(item, "ProjectId") == projectId;
            List<JObject> news = c.Store.Where("comments", m => Of(m) && Store.Int(m, "UserOId") != c.UserId && c.CanSeeItem(m) && ((DateTime?)m["CommentDateTime"] ?? default) > since);
            int Updates(params CommentType[] types) => news.Count(m => types.Contains(CoConMobileAppController.Type(m)));
            List<JObject> todos = c.Store.Where("todos", t => Of(t));
            bool Open(JObject t) => (t["Status"]?.ToObject<ToDoStatus>() ?? default) is ToDoStatus.Open or ToDoStatus.Pending;
            bool IsWarranty(JObject t) => t["ToDoItemType"]?.ToObject<ToDoItemType>() == ToDoItemType.Warranty;
            DateTime Due(JObject t, string key) => (DateTime?)t[key] ?? DateTime.MaxValue;
            List<JObject> tasks = c.Store.Where("scheduleTasks", Of);
            List<JObject> selections = c.Store.Where("selections", Of);
            bool Chosen(JObject s) => (s["SelectionOptionList"] as JArray)?.Any(o => (bool?)o["IsSelected"] ?? false) ?? false;
            List<JObject> photos = FilesServiceController.Photos(c, projectId);

            return new ProjectCountInfo
            {
                ProjectId = projectId,
                ProjectName = (string)project["Name"],
                StatusOfProject = Status(project),
                IsArchived = Status(project) == ProjectStatus.Archived,
                SchedulingIsEnabled = (bool?)project["SchedulingIsEnabled"] ?? true,
                BudgetTrackingEnabled = (bool?)project["BudgetTrackingEnabled"] ?? true,
                ClearUpdatesContractorUserId = c.UserId,
                ChangeOrdersAwaitingApprovalCount = c.Store.Where("changeOrders", o => Of(o) && ChangeOrdersController.Status(o) == ChangeOrderStatusType.AwaitingApproval).Count,
                ChangeOrderUpdateCount = c.Store.Where("changeOrders", o => Of(o) && ((DateTime?)o["DocumentDate"] ?? default) > since && (c.IsContractorUser || ChangeOrdersController.Status(o) != ChangeOrderStatusType.Draft)).Count,
                MessageUpdateCount = Updates(CommentType.Message),
                QuestionUpdateCount = Updates(CommentType.Question),
                ToDoUpdateCount = Updates(CommentType.ToDo),
                WarrantyUpdateCount = Updates(CommentType.Warranty),
                ScheduleUpdateCount = Updates(CommentType.PublishedTask),
                SelectionUpdateCount = Updates(CommentType.Selection),
                PurchaseOrderUpdateCount = Updates(CommentType.PurchaseOrder),
                JobLogUpdateCount = Updates(CommentType.LogDeliveries, CommentType.LogEmpwork, CommentType.LogIncidents, CommentType.LogIssues, CommentType.LogTradework, CommentType.LogUpcoming, CommentType.LogVisitors),
                PhotoUpdateCount = photos.Count(p => ((DateTime?)p["UploadDate"] ?? default) > since && Store.Int(p, "UserOId") != c.UserId),
                FileUpdateCount = c.Store.Where("files", f => Of(f) && !((bool?)f["IsPhoto"] ?? false) && ((DateTime?)f["UploadDate"] ?? default) > since && Store.Int(f, "UserOId") != c.UserId).Count,
                ToDoOverdueCount = todos.Count(t => !IsWarranty(t) && Open(t) && Due(t, "DueDate") < today),
                ToDoUpcomingCount = todos.Count(t => !IsWarranty(t) && Open(t) && Due(t, "DueDate") >= today && Due(t, "DueDate") <= today.AddDays(7)),
                WarrantyOverdueCount = todos.Count(t => IsWarranty(t) && Open(t) && Due(t, "DueDate") < today),
                WarrantyUpcomingCount = todos.Count(t => IsWarranty(t) && Open(t) && Due(t, "DueDate") >= today && Due(t, "DueDate") <= today.AddDays(7)),
                WarrantyNeedsVerificationCount = todos.Count(t => IsWarranty(t) && t["Status"]?.ToObject<ToDoStatus>() == ToDoStatus.ReadyToVerify),
                ScheduleOverdueCount = tasks.Count(t => Store.Int(t, "PercentComplete") < 100 && Due(t, "FinishDate") < today),
                SelectionOverdueCount = selections.Count(s => !Chosen(s) && Due(s, "Deadline") < today),
                SelectionUpComingCount = selections.Count(s => !Chosen(s) && Due(s, "Deadline") >= today && Due(s, "Deadline") <= today.AddDays(7)),
                QuestionOverdueCount = c.Store.Where("questions", q => Of(q) && string.IsNullOrEmpty((string)q["AnswerText"]) && Due(q, "DueDate") < today).Count,
                LastMilestone = (string)tasks.Where(t => ((bool?)t["IsMilestone"] ?? false) && Store.Int(t, "PercentComplete") == 100)
                    .OrderBy(t => Store.Int(t, "SequenceNumber")).LastOrDefault()?["TaskName"]
            };
        }

        #endregion
    }
}
