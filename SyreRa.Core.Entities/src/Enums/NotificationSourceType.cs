namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// None is 0 and counts as a valid value. InvalidValueForTests is chosen to lie outside every
    /// real value.
    /// </summary>
    public enum NotificationSourceType
    {
        None = 0,
        All,
        ProjectGroup,
        InvalidValueForTests = 999999999, //Done because we still have none assigned on the server and that is a valid value.

        // Names the callers use for the members above.
        NoSelection = None,
        SubcategoryGroup = ProjectGroup,
        SubscribeAll = All
    }
}
