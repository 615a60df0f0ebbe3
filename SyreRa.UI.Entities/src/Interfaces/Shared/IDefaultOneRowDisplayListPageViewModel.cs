/*
 * Declares a one-row list page with search from ISyreRaSearchViewModel. It has a flat selectable
 * list, page title, currency symbol, a DefaultOneRowListPageType value, a search-enabled flag and
 * a list-item selection command.
 */
using System.Windows.Input;
using SyreRa.Components.DisplayModels;
using SyreRa.UI.Entities.Enums.Shared;
using SyreRa.UI.Entities.Interfaces.MainTabs;
using MvvmHelpers;

namespace SyreRa.UI.Entities.Interfaces.Shared
{
    public interface IDefaultOneRowDisplayListPageViewModel : INavigatingViewModel, ISyreRaSearchViewModel
    {
        ObservableRangeCollection<SelectableItemDisplayModel> DisplayList { get; set; }
        string ProjectCurrencySymbol { get; set; }
        string PageTitle { get; set; }
        DefaultOneRowListPageType PageType { get; set; }
        bool IsSearchEnabled { get; set; }
        ICommand HandleListItemSelected { get; }
    }
}
