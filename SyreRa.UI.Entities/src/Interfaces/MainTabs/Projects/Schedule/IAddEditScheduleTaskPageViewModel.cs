/*
 * Describes the add/edit schedule task page: task name, public and private notes, start and finish
 * dates, an int work-day count and percent complete. It also holds the assigned users and flags
 * for which rows and toolbar items show. Commands cover saving, editing assignees, changing dates
 * and work days, and moving the task within the sequence.
 */
using SyreRa.UI.Entities.DisplayModels.Defaults;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule
{
    public interface IAddEditScheduleTaskPageViewModel : INavigatingViewModel
	{
		string PageTitle { get; set; }
		bool ShouldUpdateDependentTasks { get; set; }

		string DoneToolBarItemText { get; set; }
		bool CanEditScheduleTask { get; set; }
		bool IsDoneToolBarItemVisible { get; set; }
		bool IsAssigneeListEmpty { get; set; }
		bool IsMoveBelowRowVisible { get; set; }
		ObservableRangeCollection<SelectableUserDisplayModel> AssignedUsers { get; set; }
		/// <summary>
		/// StartDate and FinishDate are strings, so any date parsing or formatting sits in the
		/// implementation rather than in this contract.
		/// </summary>
		string FinishDate { get; set; }
		ICommand NavigateToEditAssignees { get; }
		string PrivateNotes { get; set; }
		string PublicNotes { get; set; }
		int PercentComplete { get; set; }
		ICommand SaveScheduleTask { get; }
		string StartDate { get; set; }
		string TaskName { get; set; }
		ICommand ToggleAssigneeConfirmation { get; }
		int WorkDays { get; set; }
		ICommand EditingWorkDaysStarted { get; }
		ICommand CalculateFinishDateBasedOnWorkDays { get; }
		ICommand ModifyFinishDate { get; }
		ICommand ModifyStartDate { get; }
        bool IsUpdateDependentTaskSwitchVisible { get; set; }
		string MoveAboveOrBelowTaskName { get; set; }
		string MoveAboveOrBelowLabelName { get; set; }
		ICommand NavigateToMoveScheduleTaskSequencePage { get; }
    }
}
