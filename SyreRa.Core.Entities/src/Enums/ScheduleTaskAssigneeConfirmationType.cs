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

        // Names the callers use: the two spellings of UnConfirmed share its value, and
        // NotApplicable is None, the contact's type; None has a value of its own.
        None = 3,
        NotApplicable = None,
        NotConfirmed = UnConfirmed,
        Unconfirmed = UnConfirmed
    }
}
