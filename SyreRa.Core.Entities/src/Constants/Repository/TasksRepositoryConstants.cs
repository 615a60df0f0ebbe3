/*
 * Document ids for task data, one per project and one per project plus due-date filter.
 * string.Format writes the enum by its member name, so project 12 gives
 * "scheduleTaskItemsListDocument_12_" followed by that name.
 */
using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Entities.Constants.Repository
{
	public static class TasksRepositoryConstants
	{
		public const string TasksDataDocument = "tasksDataDocument";
		public const string ScheduleTaskItemsList = "scheduleTaskItemsListDocument";

		public static string GetCanUpdateSchedulePermission(int projectId)
        {
			return string.Format("{0}_{1}", TasksDataDocument, projectId);
		}

		public static string GetScheduleTaskItemsList(int projectId, TaskItemDueDateFilterType dueDateFilter)
        {
			return string.Format("{0}_{1}_{2}", ScheduleTaskItemsList, projectId, dueDateFilter);
		}
	}
}
