using SyreRa.Core.Entities.Responses.Projects.Schedule;

namespace SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.Schedule
{
    /// <summary>
    /// ShouldPickPredecessors switches the receiving page between picking predecessors and choosing
    /// where to add below.
    /// </summary>
    public class AddScheduleTaskBelowAndPredecessorDataTransfer
    {
        public int ProjectId { get; set; }

        public int SelectedTaskId { get; set; }

        // This bool determines if we should pick predecessor or just add drop below
        public bool ShouldPickPredecessors { get; set; }

        public ScheduleTaskDetailItem ScheduleTaskItemToEdit { get; set; }
    }
}
