/*
 * Exposes a get-only TaskDetailsPageUrl and ValidationToken, and HandleNavigation and
 * RetryLoadData commands, both get-only here.
 */
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Tasks
{
    public interface ITaskDetailsPageViewModel : INavigatingViewModel
    {
        ICommand HandleNavigation { get; }
        ICommand RetryLoadData { get; }
        string TaskDetailsPageUrl { get; }
        string ValidationToken { get; }
    }
}
