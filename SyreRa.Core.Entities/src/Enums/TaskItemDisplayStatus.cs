namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// Represents status of a Group Task for Calendar
    /// If a task has more than 1 marker and when user clicks the red dot svg, we need show
    /// appropriate data. Hence used this enum.
    /// </summary>
    public enum TaskItemDisplayStatus
    {
        /// <summary>
        /// Numbering starts at 1, so the default value 0 matches no status.
        /// </summary>
        InProgress = 1,

        Upcoming = 2,

        Complete = 3,

        // Names the callers use: one that spells an original member takes its value, the others have
        // values of their own after the original members.
        Completed = Complete, // a finished task, as the schedule list's template selector and text style read it
        OverdueActive = 5,
        OverdueCompleted = 6
    }
}
