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
        ContactsPage = 6,

        // Names the callers use, each with a value of its own after the original members.
        Contacts = 7,
        ProjectOverview = 10,
        Projects = 11,
        Tasks = 14,
        ContactsList = 15,
        MyContacts = 17,
        // The keys the task and schedule-task view models are registered under are the ones
        // their callers navigate with.
        MyProjects = Projects,
        MyTasks = Tasks,
        // The project's schedule opens its pages under Projects, the tasks tab under Tasks.
        GanttChart = Projects,
        NEWSCHEDULETASK_PAGE = Projects,
        Schedule = Projects,
        MaintabPage = Projects,
        TaskList = Tasks,
        TasksListPage = Tasks
    }
}
