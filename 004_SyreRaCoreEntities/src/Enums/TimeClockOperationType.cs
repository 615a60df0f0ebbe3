namespace SyreRa.Core.Entities.Enums
{
    public enum TimeClockOperationType
    {
        /// <summary>
        /// Values are explicit. Switch is 3.
        /// </summary>
        ClockIn = 0,

        ClockOut = 1,

        CompleteEntry = 2,

        Switch = 3
    }
}
