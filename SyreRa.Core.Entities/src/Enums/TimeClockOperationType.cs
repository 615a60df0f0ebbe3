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

        Switch = 3,

        // Names the callers use, each with a value of its own after the original members.
        SwitchTimeEntry = 4,
        UpdateTimeEntry = 5
    }
}
