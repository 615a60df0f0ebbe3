/*
 * Serves a searchable assignee picker whose users are grouped under string keys. It has a
 * selection command, a command popping out to the schedule edit page, and done toolbar text and
 * visibility.
 */
using SyreRa.UI.Entities.DisplayModels.Defaults;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule
{
    public interface IEditScheduleTaskAssigneesPageViewModel : ISyreRaSearchViewModel, INavigatingViewModel
	{
        string DoneToolBarItemText { get; set; }
        bool IsDoneToolBarItemVisible { get; set; }
        ObservableRangeCollection<Grouping<string, SelectableUserDisplayModel>> AssignableUserList { get; set; }
        ICommand AssigneeSelected { get; }
        ICommand PopoutToEditSchedule { get; }
    }
}
