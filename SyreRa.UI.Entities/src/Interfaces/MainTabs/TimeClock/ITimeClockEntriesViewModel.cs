/*
 * Declares what a time clock entries page binds to. It holds time entries grouped under
 * string-model headers and a search bar with text, search, cancel and UI-update commands. It also
 * has filter and refresh commands, plus flags that show or hide the cancel button, filter button,
 * search bar and no-results screen.
 */
using System.Windows.Input;
using SyreRa.UI.Entities.DisplayModels;
using SyreRa.UI.Entities.DisplayModels.TimeClock;
using MvvmHelpers;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.TimeClock
{
    public interface ITimeClockEntriesViewModel : INavigatingViewModel
    {
        ICommand CancelSearch { get; }
        bool ShowCancelButton { get; set; }
        ObservableRangeCollection<Grouping<StringGroupModel, TimeEntryDisplayModel>> EntriesDisplayList { get; }
        ICommand NavigateToEntryDetails { get; }
        ICommand NavigateToFilterPage { get; }
        ICommand RefreshData { get; }
        string SearchBarText { get; set; }
        ICommand SearchEntries { get; }
        bool ShowFilterButton { get; set; }
        bool ShowNoResultsScreen { get; set; }
        bool ShowSearchBar { get; set; }
        ICommand UpdateSearchUI { get; }
    }
}
