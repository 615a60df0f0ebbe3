namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// None is 0. The other triggers follow in listed order from 1.
    /// </summary>
    public enum NotificationTriggerType
    {
        None = 0,
        All,
        Assigned,
        Contributed,
        AtMentionsOnly,

        // Names the callers use, each with a value of its own after the original members.
        AssignedOnly = 5,
        Comment = 6,
        Disabled = 7,
        Enabled = 8,
        Off = 9,
        WhereResponded = 10
    }
}
