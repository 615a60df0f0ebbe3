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

        // Names the settings page uses for the members above.
        Off = None,
        AssignedOnly = Assigned,
        WhereResponded = Contributed,

        // Names the conversation toggles use, each with a value of its own after the original
        // members.
        Comment = 6,
        Disabled = 7,
        Enabled = 8
    }
}
