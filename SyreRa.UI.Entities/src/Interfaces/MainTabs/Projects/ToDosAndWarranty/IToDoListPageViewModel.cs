using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ToDosAndWarranty
{
    /// <summary>
    /// Contract for the project to-do web page with shared navigation handling.
    /// </summary>
    public interface IToDoListPageViewModel : INavigatingViewModel
    {
        ICommand HandleNavigation { get; }
        int ProjectId { get; set; }
        string ToDoListPageUrl { get; }

        ICommand RetryLoadData { get; set; }
        string ValidationToken { get; }
    }
}
