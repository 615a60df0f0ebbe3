/*
 * Asks for the schedule task closest to a sequence number within one project.
 */
namespace SyreRa.Core.Entities.Requests.Projects.Schedule
{
    public class ClosestScheduleTaskRequest : BaseRequest
    {
        public int ProjectId { get; set; }
        public int SequenceNumber { get; set; }
    }
}
