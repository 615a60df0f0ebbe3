/*
 * Describes one published schedule task: name, sequence number, work days and a whole-number
 * percent complete; the start and finish dates come as strings and are left for the reader to
 * parse.
 */
namespace SyreRa.Core.Entities.Responses.Projects.Overview
{
    public class PublishedTaskInfo
    {
        public string FinishDate { get; set; }
        public string Name { get; set; }
        public int PercentComplete { get; set; }
        public int ProjectId { get; set; }
        public int SequenceNumber { get; set; }
        public string StartDate { get; set; }
        public int PublishedTaskId { get; set; }
        public int WorkDays { get; set; }
    }
}
