/*
 * Asks for one schedule task's details by task and project id, on top of whatever BaseRequest
 * carries.
 */
using SyreRa.Core.Entities.Requests;

namespace SyreRa.Core.Entities.Responses.Projects.Schedule
{
    public class ScheduleTaskDetailRequest : BaseRequest
    {
        public int TaskId { get; set; }
        public int ProjectId { get; set; }
    }
}
