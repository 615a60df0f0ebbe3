/*
 * Adds a task item state and a user type, both without change notification, to the two-row default
 * list item.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.UI.Entities.DisplayModels.Defaults;

namespace SyreRa.UI.Entities.DisplayModels.Projects.ScheduleTasks
{
    public class ScheduleTaskItemDisplayModel : DefaultTwoRowDisplayModel
    {
        public TaskItemState TaskItemState { get; set; }
        public UserType UserType { get; set; }
    }
}
