/*
 * Serves a searchable page listing schedule task detail rows. It has one command for handling a
 * selected task and one for navigating to add or edit a schedule task.
 */
using SyreRa.UI.Entities.DisplayModels.Projects.ScheduleTasks;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule
{
    public interface IMoveScheduleTaskSequencePageViewModel : ISyreRaSearchViewModel, INavigatingViewModel
	{
		ObservableRangeCollection<ScheduleTaskDetailListItemDisplayModel> ScheduleTasksList { get; set; }
		ICommand HandleScheduleTaskSelected { get; }
		ICommand NavigateToAddEditScheduleTask { get; }
	}
}
