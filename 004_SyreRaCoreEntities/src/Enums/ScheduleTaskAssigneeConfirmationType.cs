namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// InValid is 0, so an uninitialised value reads as invalid.
    /// </summary>
    public enum ScheduleTaskAssigneeConfirmationType
    {
        InValid = 0,

        UnConfirmed = 1,

        Confirmed = 2,

        // Names the callers use: the two spellings of UnConfirmed share its value, the others
        // have values of their own after the original members.
        None = 3,
        NotApplicable = 4,
        NotConfirmed = UnConfirmed,
        Unconfirmed = UnConfirmed
    }
}
