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
        AtMentionsOnly
    }
}
