/*
 * Describes a tasks list page: a get-only list of task items, a header text and a no-results flag.
 * Commands open task details, open the filter page and refresh the list.
 */
using SyreRa.UI.Entities.DisplayModels.Tasks;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Tasks
{
    public interface ITasksPageViewModel : INavigatingViewModel
    {
        string ListHeaderLabelText { get; set; }
        ICommand NavigateToTaskDetails { get; }
        ICommand NavigateToTasksFilterPage { get; }
        ICommand RefreshTasksList { get; }
        bool ShowNoResultsScreen { get; set; }
        ObservableRangeCollection<TaskItemDisplayModel> TasksDisplayList { get; }
    }
}
