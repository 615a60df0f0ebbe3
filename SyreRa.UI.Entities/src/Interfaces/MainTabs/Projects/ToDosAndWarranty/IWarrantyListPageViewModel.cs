/*
 * Exposes a settable ProjectId, a get-only WarrantyListPageUrl and ValidationToken, a
 * HandleNavigation command and a settable RetryLoadData command.
 */
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ToDosAndWarranty
{
    public interface IWarrantyListPageViewModel : INavigatingViewModel
    {
        ICommand HandleNavigation { get; }
        int ProjectId { get; set; }
        string WarrantyListPageUrl { get; }
        ICommand RetryLoadData { get; set; }
        string ValidationToken { get; }
    }
}
