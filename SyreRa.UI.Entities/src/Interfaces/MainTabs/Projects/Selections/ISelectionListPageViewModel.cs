/*
 * Exposes a get-only SelectionListPageUrl and ValidationToken, a HandleNavigation command and a
 * settable RetryLoadData command; unlike similar pages it has no ProjectId.
 */
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Selections
{
    public interface ISelectionListPageViewModel : INavigatingViewModel
    {
        ICommand HandleNavigation { get; }
        string SelectionListPageUrl { get; }

        ICommand RetryLoadData { get; set; }
        string ValidationToken { get; }
    }
}
