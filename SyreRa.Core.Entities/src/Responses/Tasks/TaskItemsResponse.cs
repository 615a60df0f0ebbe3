/*
 * Task list plus the contractor's date format; the list arrives in JSON as WorkItemList.
 */
using System.Collections.Generic;
using SyreRa.Core.Entities.Enums;
using Newtonsoft.Json;

namespace SyreRa.Core.Entities.Responses.Tasks
{
    public class TaskItemsResponse
    {
        [JsonProperty("WorkItemList")]
        public List<TaskItem> TaskItemsList { get; set; }
        public DateFormat ContractorDateFormat { get; set; }
    }
}
