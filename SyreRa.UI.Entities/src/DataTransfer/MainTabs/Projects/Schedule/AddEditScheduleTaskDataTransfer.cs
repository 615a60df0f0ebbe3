using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Entities.Responses.Projects.Schedule;

namespace SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.Schedule
{
    /// <summary>
    /// ScheduleTaskToEdit is null unless an existing task is being edited.
    /// </summary>
    public class AddEditScheduleTaskDataTransfer
    {
        public ScheduleTaskDetailItem ScheduleTaskToEdit { get; set; }

        public int ProjectId { get; set; }

        // if it is from Add new schedule task entry, add new task below will be the task where + was pressed
        public bool IsFromAddNewTask { get; set; }

        public string AddTaskBelowName { get; set; }

        public PublishedScheduleTaskBasicInfo ClosestScheduleTask { get; set; }

        public bool NeedRefresh { get; set; }
    }
}
