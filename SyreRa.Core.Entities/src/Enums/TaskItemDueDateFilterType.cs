namespace SyreRa.Core.Entities.Enums
{
    public enum TaskItemDueDateFilterType
    {
        /// <summary>
        /// Values are sent as server query codes, so keep each number fixed. Variants named with
        /// Overdue also include overdue tasks.
        /// </summary>
        Overdue = 0,

        OverdueToday = 1,

        Today = 2,

        Tomorrow = 3,

        Next7Days = 4,

        Next7DaysOverdue = 5,

        AllDates = 6,

        OverdueTomorrow = 7,

        /// <summary>
        /// Enum that represents next 30 days + all overdue tasks server side query
        /// </summary>
        Next30DaysOverdue = 8,

        AllDatesOpen = 9,

        AllDatesCompleted = 10,

        Next90Days = 11,

        Next90DaysOverdue = 12,

        // Names the callers use, each with a value of its own after the original members.
        ALL = 13,
        All = 14,
        Completed_Tasks_Only = 15,
        Default = 16,
        Next7Days_Overdue_Tasks_Only = 17,
        NextNinetyDays = 18,
        NextSevenDays = 19,
        Open_Tasks_Only = 20,
        OverdueAndNext90Days = 21,
        OverdueAndNextNinetyDays = 22,
        OverdueAndNextSevenDays = 23,
        OverdueAndToday = 24
    }
}
