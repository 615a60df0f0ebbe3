/*
 * GenericListItem for assignee filters, adding the assignee's user type.
 */
using SyreRa.Core.Entities.Enums;
using Newtonsoft.Json;

namespace SyreRa.Core.Entities.Responses.Tasks
{
    public class TaskAssigneeFilterItem : GenericListItem
    {
        /// <summary>
        /// Sent and read in JSON as CoConUserType.
        /// </summary>
        [JsonProperty("CoConUserType")]
        public UserType AssigneeUserType { get; set; }
    }
}
