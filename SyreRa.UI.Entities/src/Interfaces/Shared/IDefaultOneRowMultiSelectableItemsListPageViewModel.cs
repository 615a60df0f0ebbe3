/*
 * Declares a one-row list page whose items are grouped by string key through IGrouping. It has a
 * list-item selection command, a separate Done toolbar command, a page title and a search-enabled
 * flag, with search from ISyreRaSearchViewModel.
 */
using System.Linq;
using System.Windows.Input;
using SyreRa.Components.DisplayModels;
using SyreRa.UI.Entities.Interfaces.MainTabs;
using MvvmHelpers;

namespace SyreRa.UI.Entities.Interfaces.Shared
{
    public interface IDefaultOneRowMultiSelectableItemsListPageViewModel : INavigatingViewModel, ISyreRaSearchViewModel
    {
        ObservableRangeCollection<IGrouping<string, SelectableItemDisplayModel>> DisplayList { get; set; }
        string PageTitle { get; set; }
        bool IsSearchEnabled { get; set; }
        ICommand HandleListItemSelected { get; }
        ICommand HandleDoneToolbarSelected { get; }
    }
}
