namespace SyreRa.Core.Entities.Enums
{
    public enum TaskItemState
    {
        /// <summary>
        /// Numbered by position from 0.
        /// </summary>
        Overdue, Upcoming, AllOpen, AllCompleted
    }
}
