namespace SyreRa.Core.Entities.Constants
{
    /// <summary>
    /// Identifies which page opened the current one. The explicit values keep stored or passed
    /// integers stable.
    /// </summary>
    public enum ParentPageKey
    {
        None = 0,
        TasksPage = 1,
        ScheduleTasksPage = 2,
        ChangeOrderDetailWithFinancials = 3,
        ChangeOrderDetailsWithoutFinancials = 4,
        ProjectInfoPage = 5,
        ContactsPage = 6
    }
}
