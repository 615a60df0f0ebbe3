/*
 * Returns a project's schedule task items with the update permission, published date, project
 * status, draft-mode flag and a date for new tasks; the item list stays null unless the sender
 * fills it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Projects.ChangeOrders;
using Newtonsoft.Json;

namespace SyreRa.Core.Entities.Responses.Projects.Schedule
{
    public class ScheduleTaskItemsListResponse
    {
        public bool CanUpdateSchedulePermission { get; set; }

        [DataMember]
        public List<ScheduleTaskItem> ScheduleTaskItemsList { get; set; }
        public DateTime PublishedDate { get; set; }
        public ProjectStatus ProjectStatus { get; set; }
        public bool IsScheduleInDraftMode { get; set; }
        public DateTime NewScheduleTaskDate { get; set; }
    }
}
