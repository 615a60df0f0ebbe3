/*
 * Extends the schedule base for the new task list. It adds a list grouped by string key,
 * empty-list and draft-mode flags, filter text, a refresh command and a command to reach the
 * calendar.
 */
using SyreRa.UI.Entities.DisplayModels.Projects.NewScheduleTasks;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule.NewScheduleTasks
{
    public interface INewScheduleTasksPageViewModel : IScheduleBaseViewModel, INavigatingViewModel
    {
        bool IsScheduleListEmpty { get; set; }
        string SelectedTaskFilterText { get; set; }

        ObservableRangeCollection<Grouping<string, NewScheduleTaskItemDisplayModel>> ScheduleTasksDisplayList { get; set; }

        ICommand RefreshScheduleTasks { get; }

        bool IsScheduleInDraftMode { get; set; }

        ICommand NavigateToScheduleCalendar { get; }
    }
}
