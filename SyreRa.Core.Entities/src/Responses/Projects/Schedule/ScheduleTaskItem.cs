/*
 * Summarizes one schedule task for a list: start and finish dates, percent complete, state, work
 * days and sequence number.
 */
using System;
using SyreRa.Core.Entities.Enums;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace SyreRa.Core.Entities.Responses.Projects.Schedule
{
  public class ScheduleTaskItem
    {
        [DataMember]
        public DateTime StartDate { get; set; }

        [DataMember]
        public DateTime FinishDate { get; set; }

        /// <summary>
        /// Json.NET maps the keys ItemId, ItemText and WorkItemStateType onto Id, Name and
        /// TaskState, so the list payload uses item-style keys.
        /// </summary>
        [DataMember]
        [JsonProperty("ItemId")]
        public int Id { get; set; }

        [DataMember]
        [JsonProperty("ItemText")]
        public string Name { get; set; }

        [DataMember]
        public int PercentComplete { get; set; }

        [DataMember]
        [JsonProperty("WorkItemStateType")]
        public TaskItemState TaskState { get; set; }

        [DataMember]
        public int WorkDays { get; set; }

        public int SequenceNumber { get; set; }
    }
}
