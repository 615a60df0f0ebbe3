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

        Next90DaysOverdue = 12
    }
}
