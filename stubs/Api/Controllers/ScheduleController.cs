// Stand-in for the back-end server's Schedule controller: schedule tasks of a project, their
// details, work days and updates (work-day arithmetic, sequence and dependent tasks).
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Requests;
using SyreRa.Core.Entities.Requests.Projects;
using SyreRa.Core.Entities.Requests.Projects.Schedule;
using SyreRa.Core.Entities.Responses.Authorization;
using SyreRa.Core.Entities.Responses.Comments;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Entities.Responses.Projects.Schedule;
using SyreRa.Core.Entities.Responses.Schedule;
using SyreRa.Core.Entities.Shared.TaskAssignments;

namespace SyreRa.Api.Controllers
{
    /// <summary>
    /// Routes of Schedule/. Tasks are kept in "scheduleTasks" in the wire shape of
    /// ScheduleTaskDetailItem (TaskOID, TaskName …) with ProjectId and IsMilestone.
    /// </summary>
    public static class ScheduleController
    {
        const string S = "Schedule/";

        /// <summary>
        /// Maps the controller's routes.
        /// </summary>
        public static void Map(WebApplication app)
        {
            app.Post<PublishedScheduleTaskBasicInfoListRequest>(S + "GetAllScheduleTaskItemsIncludingMileStones", (r, c) =>
                ItemsList(c, c.Project(r.ProjectId), Tasks(c, r.ProjectId)));

            app.Post<BaseRequest>(S + "GetAssignableUsers", (r, c) =>
                c.Users(u => ((bool?)u["IsActive"] ?? true) && Caller.TypeOf(u) is UserType.Contractor or UserType.Admin or UserType.Partner).Select(Caller.AssignableOf).ToList());

            app.Post<ClosestScheduleTaskRequest>(S + "GetClosestScheduleTask", (r, c) =>
            {
                c.Project(r.ProjectId);
                List<JObject> tasks = Tasks(c, r.ProjectId);
                JObject closest = tasks.LastOrDefault(t => Store.Int(t, "SequenceNumber") < r.SequenceNumber) ?? tasks.FirstOrDefault();
                return closest == null ? new PublishedScheduleTaskBasicInfo() : BasicInfo(closest);
            });

            app.Post<ProjectOverviewRequest>(S + "GetLastPublishedTaskInfo", (r, c) =>
            {
                c.Project(r.ProjectId);
                JObject last = Tasks(c, r.ProjectId).LastOrDefault();
                return last == null ? new PublishedScheduleTaskBasicInfo() : BasicInfo(last);
            });

            app.Post<ProjectWorkDayScheduleRequest>(S + "GetProjectWorkDaySchedule", (r, c) => new ProjectWorkDayScheduleResponse
            {
                ProjectWorkDays = WorkDays(c.Project(r.ProjectId)),
                ContractorHolidayList = Holidays(c)
            });

            app.Post<ScheduleTaskDetailRequest>(S + "GetScheduleTaskDetail", (r, c) =>
            {
                JObject project = c.Project(r.ProjectId);
                JObject task = Tasks(c, r.ProjectId).FirstOrDefault(t => Store.Int(t, "TaskOID") == r.TaskId) ?? throw new ApiException(404);
                ScheduleTaskDetailItem detail = task.ToObject<ScheduleTaskDetailItem>();
                detail.PublicNote ??= string.Empty;
                detail.PrivateNote ??= string.Empty;
                detail.PredecessorList ??= new List<ScheduleTaskPredecessor>();
                detail.TaskAssignmentList ??= new List<TaskAssignment>();
                UserPermissions permissions = c.Permissions;
                detail.CanUpdateSchedulePermission = c.IsContractorUser && permissions.CanEditSchedules;
                detail.CanMarkScheduleTasksCompletePermission = c.IsContractorUser && (permissions.CanEditSchedules || permissions.CanMarkScheduleTasksComplete)
                    || (c.IsPartner && (detail.TaskAssignmentList ?? new List<TaskAssignment>()).Any(a => a.AssigneeUserId == c.UserId || a.AssigneeOId == c.UserId));
                List<JObject> thread = CoConMobileAppController.Thread(c, r.TaskId, CommentType.PublishedTask);
                detail.CommentCount = thread.Count;
                detail.LatestComment = thread.Any() ? new Comment(CoConMobileAppController.ToComment(c, thread.Last())) : null;
                detail.ProjectStatus = ProjectsController.Status(project);
                detail.IsScheduleInDraftMode = (bool?)project["IsScheduleInDraftMode"] ?? false;
                detail.FileAttachmentList = FilesServiceController.Files(c, MediaAssociationType.PublishedTask, r.TaskId);
                foreach (var predecessor in detail.PredecessorList ?? new List<ScheduleTaskPredecessor>())
                {
                    JObject from = c.Store.Find("scheduleTasks", "TaskOID", predecessor.FromTaskOId);
                    if (from == null) continue;
                    predecessor.FromTaskName = (string)from["TaskName"];
                    predecessor.FromTaskStartDate = (DateTime?)from["StartDate"] ?? default;
                    predecessor.FromTaskFinishDate = (DateTime?)from["FinishDate"] ?? default;
                    predecessor.FromSequenceNumber = Store.Int(from, "SequenceNumber");
                    predecessor.WorkDays = Store.Int(from, "WorkDays");
                    predecessor.PercentComplete = Store.Int(from, "PercentComplete");
                    predecessor.ToTaskOId = r.TaskId;
                    predecessor.ToSequenceNumber = detail.SequenceNumber;
                }

                return detail;
            });

            app.Post<UpdateScheduleTaskItemRequest>(S + "UpdatePublishedScheduleTaskV2", (r, c) =>
            {
                JObject project = c.Project(r.ProjectId);
                UserPermissions permissions = c.Permissions;
                ScheduleTaskDetailItem task = r.ScheduleTask;
                JObject stored = task == null ? null : Tasks(c, r.ProjectId).FirstOrDefault(t => Store.Int(t, "TaskOID") == task.TaskId);
                // -2001 is any refusal without a code of its own; -1423 a user without the permission.
                ScheduleTaskPublishOperationResult Failed(int code) => new ScheduleTaskPublishOperationResult { ValidationError = true, ValidationErrorList = new[] { code } };
                if (task == null) return Failed(-2001);
                if (!c.IsContractorUser) return Failed(-1423);

                if (!permissions.CanEditSchedules)
                {
                    // Marking complete only changes the percentage of an existing task.
                    if (stored == null) return Failed(-2001);
                    if (!permissions.CanMarkScheduleTasksComplete) return Failed(-1423);
                    stored["PercentComplete"] = task.PercentComplete;
                }
                else
                {
                    if (task.WorkDays > 0) task.FinishDate = AddWorkDays(c, project, task.StartDate, task.WorkDays);
                    if (task.FinishDate < task.StartDate) return Failed(-2001);
                    if (stored == null)
                    {
                        List<JObject> tasks = Tasks(c, r.ProjectId);
                        JObject below = tasks.FirstOrDefault(t => Store.Int(t, "TaskOID") == r.AddTaskBelowOId);
                        task.SequenceNumber = below != null ? Store.Int(below, "SequenceNumber") + 1 : tasks.Count + 1;
                        tasks.Where(t => Store.Int(t, "SequenceNumber") >= task.SequenceNumber).ToList()
                            .ForEach(t => t["SequenceNumber"] = Store.Int(t, "SequenceNumber") + 1);
                        task.TaskId = 0;
                        task.PublishedDate = DateTime.Now;
                    }
                    else
                    {
                        // The task moves to just below the one picked on the move page.
                        List<JObject> others = Tasks(c, r.ProjectId).Where(t => t != stored).OrderBy(t => Store.Int(t, "SequenceNumber")).ToList();
                        JObject below = others.FirstOrDefault(t => Store.Int(t, "TaskOID") == r.AddTaskBelowOId);
                        if (below != null)
                        {
                            others.Insert(others.IndexOf(below) + 1, stored);
                            for (int i = 0; i < others.Count; i++) others[i]["SequenceNumber"] = i + 1;
                        }
                        task.SequenceNumber = Store.Int(stored, "SequenceNumber");
                        task.PublishedDate = (DateTime?)stored["PublishedDate"] ?? default;
                    }

                    // Links the app adds carry -1 until saved; they get the next free link ids.
                    int linkId = c.Store.Where("scheduleTasks").SelectMany(t => t["PredecessorList"] as JArray ?? new JArray()).Select(p => Store.Int((JObject)p, "PredecessorId")).DefaultIfEmpty(0).Max();
                    foreach (ScheduleTaskPredecessor link in task.PredecessorList?.Where(p => p.PredecessorId <= 0) ?? Enumerable.Empty<ScheduleTaskPredecessor>())
                        link.PredecessorId = ++linkId;

                    JObject fields = JObject.FromObject(task);
                    foreach (string computed in new[] { "CanMarkScheduleTasksCompletePermission", "CanUpdateSchedulePermission", "CommentCount", "LatestComment", "ProjectStatus", "IsScheduleInDraftMode", "FileAttachmentList" })
                        fields.Remove(computed);
                    stored = c.Store.Save("scheduleTasks", "TaskOID", fields, new { r.ProjectId });
                    FilesServiceController.Attach(c, task.FileAttachmentList, r.ProjectId, MediaAssociationType.PublishedTask, Store.Int(stored, "TaskOID"));
                    if (r.UpdateDependentTasks) MoveSuccessors(c, project, stored);
                }

                if (r.IsPublishScheduleRequired) stored["PublishedDate"] = DateTime.Now;
                return new ScheduleTaskPublishOperationResult { ItemId = Store.Int(stored, "TaskOID"), ScheduledTaskPublishedTime = DateTime.Now, ValidationErrorList = new int[0] };
            });
        }

        #region Helpers

        /// <summary>
        /// The schedule tasks of a project, in sequence order.
        /// </summary>
        public static List<JObject> Tasks(Caller c, int projectId)
        {
            return c.Store.Where("scheduleTasks", t => Store.Int(t, "ProjectId") == projectId).OrderBy(t => Store.Int(t, "SequenceNumber")).ToList();
        }

        /// <summary>
        /// A task as the basic-info DTO.
        /// </summary>
        public static PublishedScheduleTaskBasicInfo BasicInfo(JObject task) => new PublishedScheduleTaskBasicInfo
        {
            Name = (string)task["TaskName"],
            ItemText = (string)task["TaskName"],
            PublishedTaskId = Store.Int(task, "TaskOID"),
            SequenceNumber = Store.Int(task, "SequenceNumber"),
            StartDate = (DateTime?)task["StartDate"] ?? default,
            PublishedDate = (DateTime?)task["PublishedDate"] ?? default
        };

        /// <summary>
        /// A task as the list-item DTO, its state computed from today's date.
        /// </summary>
        public static ScheduleTaskItem Item(JObject task)
        {
            DateTime start = (DateTime?)task["StartDate"] ?? default, finish = (DateTime?)task["FinishDate"] ?? default;
            int percent = Store.Int(task, "PercentComplete");
            return new ScheduleTaskItem
            {
                Id = Store.Int(task, "TaskOID"),
                Name = (string)task["TaskName"],
                StartDate = start,
                FinishDate = finish,
                PercentComplete = percent,
                WorkDays = Store.Int(task, "WorkDays"),
                SequenceNumber = Store.Int(task, "SequenceNumber"),
                TaskState = percent >= 100 ? TaskItemState.AllCompleted : finish.Date < DateTime.Today ? TaskItemState.Overdue : start.Date > DateTime.Today ? TaskItemState.Upcoming : TaskItemState.AllOpen
            };
        }

        /// <summary>
        /// The list response for the given tasks of a project.
        /// </summary>
        public static ScheduleTaskItemsListResponse ItemsList(Caller c, JObject project, IEnumerable<JObject> tasks)
        {
            List<JObject> all = Tasks(c, Store.Int(project, "ProjectId"));
            return new ScheduleTaskItemsListResponse
            {
                CanUpdateSchedulePermission = c.IsContractorUser && c.Permissions.CanEditSchedules,
                ScheduleTaskItemsList = tasks.Select(Item).ToList(),
                PublishedDate = all.Select(t => (DateTime?)t["PublishedDate"] ?? default).DefaultIfEmpty().Max(),
                ProjectStatus = ProjectsController.Status(project),
                IsScheduleInDraftMode = (bool?)project["IsScheduleInDraftMode"] ?? false,
                NewScheduleTaskDate = all.Select(t => (DateTime?)t["FinishDate"] ?? default).DefaultIfEmpty(DateTime.Today).Max().Date.AddDays(1)
            };
        }

        static List<DayOfWeek> WorkDays(JObject project)
        {
            return (project["WorkDays"] as JArray)?.ToObject<List<DayOfWeek>>()
                ?? new List<DayOfWeek> { DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday };
        }

        static List<DateTime> Holidays(Caller c) => (c.Contractor["Holidays"] as JArray)?.ToObject<List<DateTime>>() ?? new List<DateTime>();

        /// <summary>
        /// The date of the last of workDays working days starting on start.
        /// </summary>
        static DateTime AddWorkDays(Caller c, JObject project, DateTime start, int workDays)
        {
            List<DayOfWeek> days = WorkDays(project);
            List<DateTime> holidays = Holidays(c).Select(h => h.Date).ToList();
            bool Working(DateTime d) => days.Contains(d.DayOfWeek) && !holidays.Contains(d.Date);
            if (!days.Any()) return start;
            DateTime date = start;
            while (!Working(date)) date = date.AddDays(1);
            for (int left = workDays - 1; left > 0; left--)
                do date = date.AddDays(1); while (!Working(date));
            return date.Date + start.TimeOfDay;
        }

        /// <summary>
        /// Moves the finish-to-start successors of a task that start before it ends, and theirs.
        /// </summary>
        static void MoveSuccessors(Caller c, JObject project, JObject task)
        {
            DateTime finish = (DateTime?)task["FinishDate"] ?? default;
            foreach (JObject next in Tasks(c, Store.Int(project, "ProjectId")).Where(t => (t["PredecessorList"] as JArray ?? new JArray()).Any(p =>
                Store.Int((JObject)p, "FromTaskOId") == Store.Int(task, "TaskOID") && (p["PredecessorType"]?.ToObject<PredecessorType>() ?? PredecessorType.FinishToStart) == PredecessorType.FinishToStart)))
            {
                DateTime oldStart = (DateTime?)next["StartDate"] ?? default;
                if (oldStart.Date > finish.Date) continue;
                DateTime start = AddWorkDays(c, project, finish.Date.AddDays(1) + oldStart.TimeOfDay, 1);
                next["StartDate"] = start;
                next["FinishDate"] = AddWorkDays(c, project, start, Math.Max(1, Store.Int(next, "WorkDays")));
                MoveSuccessors(c, project, next);
            }
        }

        #endregion
    }
}
