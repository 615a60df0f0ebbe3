/*
 * Exposes a settable ProjectId, a get-only MyTasksPageUrl and ValidationToken, a NavigateBack
 * command and a settable RetryLoadData command.
 */
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ToDosAndWarranty
{
    public interface IPartnerMyTasksPageViewModel : INavigatingViewModel
    {
        ICommand NavigateBack { get; }
        int ProjectId { get; set; }
        string MyTasksPageUrl { get; }
        ICommand RetryLoadData { get; set; }
        string ValidationToken { get; }
    }
}
