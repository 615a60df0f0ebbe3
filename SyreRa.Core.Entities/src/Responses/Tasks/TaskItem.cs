/*
 * One task in a task list: item id and name, project id and name, start and finish dates, type,
 * state, percent complete and days elapsed since creation.
 */
using System;
using Newtonsoft.Json;
using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Entities.Responses.Tasks
{
    public class TaskItem
    {
        public int ItemId { get; set; }

        public string ItemName { get; set; }

        public string ProjectName { get; set; }

        public int ProjectId { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime FinishDate { get; set; }

        /// <summary>
        /// The JSON names CoConItemType, WorkItemStateType and
        /// ElapsedDaysCountAfterCreatingWorkItem map onto the renamed properties here and below.
        /// </summary>
        [JsonProperty("CoConItemType")]
        public ItemType TaskItemType { get; set; }

        [JsonProperty("WorkItemStateType")]
        public TaskItemState TaskItemStateType { get; set; }

        public int PercentComplete { get; set; }

        [JsonProperty("ElapsedDaysCountAfterCreatingWorkItem")]
        public int ElapsedDaysFromTaskCreatedDay { get; set; }
    }
}
