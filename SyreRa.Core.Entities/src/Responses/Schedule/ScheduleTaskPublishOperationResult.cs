/*
 * OperationResult that also carries when the schedule task was published.
 */
namespace SyreRa.Core.Entities.Responses.Schedule
{
    public class ScheduleTaskPublishOperationResult : OperationResult
    {
        public System.DateTime ScheduledTaskPublishedTime { get; set; }
    }
}
