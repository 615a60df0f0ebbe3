/*
 * Carries the schedule task being edited, the predecessor to add or edit on it, and the project
 * id, to a predecessor page.
 */
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Entities.Responses.Projects.Schedule;

namespace SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.Schedule
{
    public class EditScheduleTaskPredecessorDataTransfer
    {
        public ScheduleTaskDetailItem ScheduleTaskToEdit { get; set; }

        public ScheduleTaskPredecessor PredecessorToAddEdit { get; set; }

        public int ProjectId { get; set; }
    }
}
