/*
 * Asks for the task items of one assignee, given by id and user type, filtered by due date.
 */
using SyreRa.Core.Entities.Enums;
using Newtonsoft.Json;

namespace SyreRa.Core.Entities.Requests.Tasks
{
    public class TaskItemsRequest : BaseRequest
    {
        public int AssigneeId { get; set; }

        public UserType AssigneeUserType { get; set; }
        
        /// <summary>
        /// Sent under the JSON key WorkItemDateFilterType.
        /// </summary>
        [JsonProperty("WorkItemDateFilterType")]
        public TaskItemDueDateFilterType TaskItemDueDate { get; set; }
    }
}
