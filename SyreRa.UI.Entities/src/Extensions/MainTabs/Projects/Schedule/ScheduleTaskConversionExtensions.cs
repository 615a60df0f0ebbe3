/*
 * Turns a schedule task response item into a selectable list row. The primary text is the sequence
 * number and name joined by a space, so sequence 3 named Framing reads "3 Framing". The secondary
 * text is the start and finish dates, each formatted with the given DateFormat, separated by " -
 * ".
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Responses.Projects.Schedule;
using SyreRa.UI.Entities.DisplayModels.Projects.ScheduleTasks;

namespace SyreRa.UI.Entities.Extensions.MainTabs.Projects.Schedule
{
    public static class ScheduleTaskConversionExtensions
    {
        public static ScheduleTaskDetailListItemDisplayModel GetScheduleTaskDetailListItemDisplayModel(this ScheduleTaskItem scheduleTask, bool isSelected, DateFormat dateFormat)
        {
            return new ScheduleTaskDetailListItemDisplayModel()
            {
                ItemId = scheduleTask.Id,
                PrimaryText = $"{scheduleTask.SequenceNumber} {scheduleTask.Name}",
                SecondaryText = $"{scheduleTask.StartDate.ToString(dateFormat, true)} - {scheduleTask.FinishDate.ToString(dateFormat, true)}",
                IsSelected = isSelected,
                TaskItemState = scheduleTask.TaskState,
            };
        }
    }
}
