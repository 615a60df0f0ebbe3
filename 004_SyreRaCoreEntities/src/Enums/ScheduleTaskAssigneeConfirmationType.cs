namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// InValid is 0, so an uninitialised value reads as invalid.
    /// </summary>
    public enum ScheduleTaskAssigneeConfirmationType
    {
        InValid = 0,

        UnConfirmed = 1,

        Confirmed = 2
    }
}
