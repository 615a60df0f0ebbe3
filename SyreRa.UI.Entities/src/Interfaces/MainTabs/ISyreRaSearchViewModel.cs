/*
 * Declares the common search-bar contract: search text, whether a search may run, cancel, filter
 * and no-results visibility, and commands to search, cancel and navigate to the filter page.
 */
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs
{
    public interface ISyreRaSearchViewModel : INavigatingViewModel
    {
        bool CanPerformSearch { get; set; }
        bool IsCancelButtonVisible { get; set; }
        bool IsFilterButtonVisible { get; set; }
        bool IsNoResultsScreenVisible { get; set; }
        string SearchBarText { get; set; }

        ICommand CancelSearch { get; }
        ICommand Search { get; }
        ICommand NavigateToFilterPage { get; }

    }
}
