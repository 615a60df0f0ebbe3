// Stand-in for the back-end server's WorkItems controller: the caller's tasks (schedule tasks,
// to-dos and contact activities assigned to a user) and a project's schedule task list, filtered
// by due date.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Requests.Tasks;
using SyreRa.Core.Entities.Responses.Projects.Schedule;
using SyreRa.Core.Entities.Responses.Tasks;

namespace SyreRa.Api.Controllers
{
    /// <summary>
    /// Routes of WorkItems/.
    /// </summary>
    public static class WorkItemsController
    {
        const string W = "WorkItems/";

        /// <summary>
        /// Maps the controller's routes.
        /// </summary>
        public static void Map(WebApplication app)
        {
            app.Post<ScheduleTaskItemsListRequest>(W + "GetCanUpdateSchedulePermission", (r, c) =>
            {
                c.Project(r.ProjectId);
                return c.IsContractorUser && c.Permissions.CanEditSchedules;
            });

            app.Post<ScheduleTaskItemsListRequest>(W + "GetScheduleTaskItems", (r, c) =>
                ScheduleController.ItemsList(c, c.Project(r.ProjectId), ScheduleController.Tasks(c, r.ProjectId)
                    .Where(t => IsDue(r.WorkItemDateFilterType, (DateTime?)t["FinishDate"] ?? default, Store.Int(t, "PercentComplete") >= 100))));

            app.Post<TaskAssigneeFilterItemsRequest>(W + "GetWorkItemAssignableUsers", (r, c) =>
                c.Users(u => ((bool?)u["IsActive"] ?? true) && Caller.TypeOf(u) is UserType.Contractor or UserType.Admin or UserType.Partner).Select(u => new TaskAssigneeFilterItem
                {
                    ItemId = Store.Int(u, "UserOId"),
                    ItemText = Caller.NameOf(u),
                    AssigneeUserType = Caller.TypeOf(u),
                    IsDefault = Store.Int(u, "UserOId") == c.UserId
                }).OrderBy(i => i.ItemText).Select((i, n) => { i.DisplayOrder = n; return i; }).ToList());

            app.Post<TaskItemsRequest>(W + "GetWorkItems", (r, c) =>
            {
                var items = new List<TaskItem>();
                foreach (JObject project in c.Projects())
                {
                    int projectId = Store.Int(project, "ProjectId");
                    foreach (JObject task in ScheduleController.Tasks(c, projectId).Where(t => r.AssigneeId <= 0 || (t["TaskAssignmentList"] as JArray ?? new JArray())
                        .Any(a => Store.Int((JObject)a, "AssigneeUserId") == r.AssigneeId || Store.Int((JObject)a, "AssigneeOId") == r.AssigneeId)))
                    {
                        ScheduleTaskItem item = ScheduleController.Item(task);
                        items.Add(new TaskItem
                        {
                            ItemId = item.Id, ItemName = item.Name, ProjectId = projectId, ProjectName = (string)project["Name"],
                            StartDate = item.StartDate, FinishDate = item.FinishDate, PercentComplete = item.PercentComplete,
                            TaskItemType = ItemType.PublishedTask, TaskItemStateType = item.TaskState,
                            ElapsedDaysFromTaskCreatedDay = (DateTime.Today - ((DateTime?)task["PublishedDate"] ?? DateTime.Today).Date).Days
                        });
                    }

                    foreach (JObject todo in c.Store.Where("todos", t => Store.Int(t, "ProjectId") == projectId && (r.AssigneeId <= 0 || Store.Ints(t, "AssigneeIds").Contains(r.AssigneeId))))
                    {
                        bool done = todo["Status"]?.ToObject<ToDoStatus>() == ToDoStatus.Completed;
                        DateTime due = (DateTime?)todo["DueDate"] ?? DateTime.Today, created = (DateTime?)todo["CreatedDate"] ?? DateTime.Today;
                        items.Add(new TaskItem
                        {
                            ItemId = Store.Int(todo, "ToDoItemId"), ItemName = (string)todo["Name"], ProjectId = projectId, ProjectName = (string)project["Name"],
                            StartDate = created, FinishDate = due, PercentComplete = done ? 100 : 0,
                            TaskItemType = todo["ToDoItemType"]?.ToObject<ToDoItemType>() == ToDoItemType.Warranty ? ItemType.WarrantyItem : ItemType.ToDoItem,
                            TaskItemStateType = State(done, due),
                            ElapsedDaysFromTaskCreatedDay = (DateTime.Today - created.Date).Days
                        });
                    }
                }

                // The contractor's contact activities, each with its contact in the project's place,
                // as the app's page address for an activity takes the contact's id there.
                List<JObject> contacts = c.IsContractorUser ? c.Store.Where("contacts", k => Store.Int(k, "ContractorId") == c.ContractorId) : new List<JObject>();
                foreach (JObject activity in c.Store.Where("contactActivities", a => r.AssigneeId <= 0 || Store.Ints(a, "AssigneeIds").Contains(r.AssigneeId)))
                {
                    JObject contact = contacts.FirstOrDefault(k => Store.Int(k, "ContactId") == Store.Int(activity, "ContactId"));
                    if (contact == null) continue;
                    DateTime when = (DateTime?)activity["ActivityDateTime"] ?? DateTime.Today;
                    bool done = activity["CompletedDate"] != null;
                    items.Add(new TaskItem
                    {
                        ItemId = Store.Int(activity, "ContactActivityId"), ItemName = (string)activity["Description"], ProjectId = Store.Int(contact, "ContactId"),
                        ProjectName = Caller.NameOf(contact), StartDate = when, FinishDate = when, PercentComplete = done ? 100 : 0,
                        TaskItemType = ItemType.ContactActivity,
                        TaskItemStateType = State(done, when)
                    });
                }

                return new TaskItemsResponse
                {
                    TaskItemsList = items.Where(i => IsDue(r.TaskItemDueDate, i.FinishDate, i.TaskItemStateType == TaskItemState.AllCompleted)).OrderBy(i => i.FinishDate).ToList(),
                    ContractorDateFormat = c.Contractor["DateFormat"]?.ToObject<DateFormat>() ?? default
                };
            });
        }

        /// <summary>
        /// The state of a to-do or contact activity: done, overdue or open.
        /// </summary>
        static TaskItemState State(bool done, DateTime due) => done ? TaskItemState.AllCompleted : due.Date < DateTime.Today ? TaskItemState.Overdue : TaskItemState.AllOpen;

        /// <summary>
        /// Whether an item due on the given date (complete or not) falls in the due-date filter.
        /// </summary>
        public static bool IsDue(TaskItemDueDateFilterType filter, DateTime due, bool complete)
        {
            DateTime today = DateTime.Today, day = due.Date;
            bool overdue = !complete && day < today;
            bool Within(int days) => !complete && day >= today && day <= today.AddDays(days);
            // The app also sends the filters under the names its pages use.
            switch (filter)
            {
                case TaskItemDueDateFilterType.Completed_Tasks_Only: filter = TaskItemDueDateFilterType.AllDatesCompleted; break;
                case TaskItemDueDateFilterType.Default: filter = TaskItemDueDateFilterType.Next30DaysOverdue; break;
                case TaskItemDueDateFilterType.Next7Days_Overdue_Tasks_Only:
                case TaskItemDueDateFilterType.OverdueAndNextSevenDays: filter = TaskItemDueDateFilterType.Next7DaysOverdue; break;
                case TaskItemDueDateFilterType.NextNinetyDays: filter = TaskItemDueDateFilterType.Next90Days; break;
                case TaskItemDueDateFilterType.NextSevenDays: filter = TaskItemDueDateFilterType.Next7Days; break;
                case TaskItemDueDateFilterType.Open_Tasks_Only: filter = TaskItemDueDateFilterType.AllDatesOpen; break;
                case TaskItemDueDateFilterType.OverdueAndNext90Days:
                case TaskItemDueDateFilterType.OverdueAndNextNinetyDays: filter = TaskItemDueDateFilterType.Next90DaysOverdue; break;
                case TaskItemDueDateFilterType.OverdueAndToday: filter = TaskItemDueDateFilterType.OverdueToday; break;
            }

            switch ((int)filter)
            {
                case 0: return overdue;
                case 1: return overdue || Within(0);
                case 2: return Within(0);
                case 3: return !complete && day == today.AddDays(1);
                case 4: return Within(7);
                case 5: return overdue || Within(7);
                case 7: return overdue || Within(1);
                case 8: return overdue || Within(30);
                case 9: return !complete;
                case 10: return complete;
                case 11: return Within(90);
                case 12: return overdue || Within(90);
                default: return true;
            }
        }
    }
}
