/*
 * Per-project activity counters: update counts for each area (messages, photos, files, job logs,
 * change orders, purchase orders, questions, schedules, selections, to-dos, warranties), overdue
 * and upcoming counts for the time-bound areas, and approval or verification backlogs. Flags for
 * budget tracking and scheduling, the archived flag, status and last milestone sit beside them.
 * Every count is a plain int starting at zero, so a field missing from JSON reads as no activity.
 */
using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Entities.Responses.Projects
{
    public class ProjectCountInfo
    {
        public bool BudgetTrackingEnabled { get; set; }

        public int ChangeOrderUpdateCount { get; set; }

        public int ChangeOrdersAwaitingApprovalCount { get; set; }

        /// <summary>
        /// An id, not a count, despite sitting among the counters.
        /// </summary>
        public int ClearUpdatesContractorUserId { get; set; }

        public int FileUpdateCount { get; set; }

        public bool IsArchived { get; set; }

        public int JobLogUpdateCount { get; set; }

        public string LastMilestone { get; set; }

        public int MessageUpdateCount { get; set; }

        public int PhotoUpdateCount { get; set; }

        public int ProjectId { get; set; }

        public string ProjectName { get; set; }

        public int PurchaseOrderUpdateCount { get; set; }

        public int QuestionOverdueCount { get; set; }

        public int QuestionUpdateCount { get; set; }

        public int ScheduleOverdueCount { get; set; }

        public int ScheduleUpdateCount { get; set; }

        public bool SchedulingIsEnabled { get; set; }

        public int SelectionOverdueCount { get; set; }
        
        public int SelectionUpdateCount { get; set; }

        public int SelectionUpComingCount { get; set; }

        public ProjectStatus StatusOfProject { get; set; }

        public int ToDoOverdueCount { get; set; }

        public int ToDoUpcomingCount { get; set; }

        public int ToDoUpdateCount { get; set; }

        public int WarrantyNeedsVerificationCount { get; set; }

        public int WarrantyOverdueCount { get; set; }

        public int WarrantyUpcomingCount { get; set; }

        public int WarrantyUpdateCount { get; set; }
    }
}
