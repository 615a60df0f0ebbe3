/*
 * One assignee on a task: assignee ids and type, thumbnail and avatar text, display name, and
 * confirmation state with who confirmed and when.
 */
using SyreRa.Core.Entities.Enums;
using Newtonsoft.Json;
using System;

namespace SyreRa.Core.Entities.Shared.TaskAssignments
{
    public class TaskAssignment
    {
        public int AssigneeOId { get; set; }

        public UserType AssigneeType { get; set; }

        public int AssignmentOId { get; set; }

        public string AssigneeThumbnail { get; set; }

        public int AssigneeUserId { get; set; }

        public string AvatarText { get; set; }

        /// <summary>
        /// Omitted from written JSON while null; ConfirmedByOId and ConfirmedByType have no such
        /// option and are always written.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? ConfirmationDateTime { get; set; }

        public int ConfirmedByOId { get; set; }

        public UserType ConfirmedByType { get; set; }

        public string DisplayName { get; set; }

        public bool IsConfirmed { get; set; }

        public int TaskId { get; set; }
    }
}
