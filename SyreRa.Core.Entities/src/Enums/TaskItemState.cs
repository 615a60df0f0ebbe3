namespace SyreRa.Core.Entities.Enums
{
    public enum TaskItemState
    {
        /// <summary>
        /// Numbered by position from 0.
        /// </summary>
        Overdue, Upcoming, AllOpen, AllCompleted,

        // Names the callers use: one that spells an original member takes its value, the others have
        // values of their own after the original members.
        Complete = AllCompleted, // a finished task, as the tasks list reads it
        DueToday = 5,
        None = 6,
        Scheduled = 7
    }
}
