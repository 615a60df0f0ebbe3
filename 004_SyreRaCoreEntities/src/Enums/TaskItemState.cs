namespace SyreRa.Core.Entities.Enums
{
    public enum TaskItemState
    {
        /// <summary>
        /// Numbered by position from 0.
        /// </summary>
        Overdue, Upcoming, AllOpen, AllCompleted,

        // Names the callers use, each with a value of its own after the original members.
        Complete = AllCompleted, // a finished task, as the tasks list reads it
        DueToday = 5,
        None = 6,
        Scheduled = 7
    }
}
