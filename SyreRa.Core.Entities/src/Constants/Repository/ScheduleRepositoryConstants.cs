/*
 * Document ids for schedule data, each built from a public prefix joined to one or two ids with
 * underscores.
 */
namespace SyreRa.Core.Entities.Constants.Repository
{
	public static class ScheduleRepositoryConstants
	{
		public const string LastPublishedTaskInfoDataDocumentId = "lastPusblishedTaskInfoDataDocument";
		public const string ScheduleTaskDetailsDocumentId = "scheduleTaskDetailsDocument";
		public const string ClosestScheduleTaskDocumentId = "closestScheduleTaskDocument";
		public const string ProjectWorkDayScheduleDocumentId = "projectWorkDayScheduleDocument";

		/// <summary>
		/// Keyed by project id, whereas GetScheduleTaskDetails is keyed by task id.
		/// </summary>
		public static string GetLastPublishedTaskInfo(int projectId)
		{
			return string.Format("{0}_{1}", LastPublishedTaskInfoDataDocumentId, projectId);
		}

		public static string GetScheduleTaskDetails (int taskId)
		{
			return string.Format("{0}_{1}", ScheduleTaskDetailsDocumentId, taskId);
		}

		/// <summary>
		/// Takes two ids, project first, then sequence number: project 12 with sequence 3 gives
		/// "closestScheduleTaskDocument_12_3".
		/// </summary>
		public static string GetClosestScheduleTask (int projectId, int sequenceNumber) {
			return string.Format("{0}_{1}_{2}", ClosestScheduleTaskDocumentId, projectId, sequenceNumber);
		}

		public static string GetProjectWorkDaySchedule(int projectId)
        {
			return string.Format("{0}_{1}", ProjectWorkDayScheduleDocumentId, projectId);
		}

	}
}
