/*
 * Base contract shared by the calendar and new task list interfaces below. It declares title
 * texts, toolbar image sources with calendar icon visibility, and commands for adding a task and
 * opening task details.
 */
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule
{
    public interface IScheduleBaseViewModel : INavigatingViewModel
	{
        // bindable page properties
        string PageTitle { get; set; }
        string PageSubTitle { get; set; }

        // toolbar items
        bool CanAddScheduleTask { get; set; }
        string AddToolbarItemImageSource { get; set; }
        string CalendarToolbarItemImageSource { get; set; }
        string TaskListToolbarItemImageSource { get; set; }
        bool IsCalendarIconVisible { get; set; }

        // commands
        ICommand NavigateToAddScheduleTask { get; }
        ICommand NavigateToScheduleTaskDetails { get; }
    }
}
