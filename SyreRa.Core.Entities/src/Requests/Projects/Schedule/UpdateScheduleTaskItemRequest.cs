/*
 * Sends one edited schedule task for a project, with flags for updating dependent tasks and for
 * requiring the schedule to be published.
 */
using System.Runtime.Serialization;
using SyreRa.Core.Entities.Responses.Projects.Schedule;
using Newtonsoft.Json;

namespace SyreRa.Core.Entities.Requests.Projects.Schedule
{
    public class UpdateScheduleTaskItemRequest : BaseRequest
    {
        [DataMember]
        public ScheduleTaskDetailItem ScheduleTask { get; set; }
        [DataMember]
        public int ProjectId { get; set; }
        [DataMember]
        public bool UpdateDependentTasks { get; set; }
        [DataMember]
        public bool IsPublishScheduleRequired { get; set; }
        /// <summary>
        /// If left unset, this is 0.
        /// </summary>
        [DataMember]
        public int AddTaskBelowOId { get; set; }
    }
}
