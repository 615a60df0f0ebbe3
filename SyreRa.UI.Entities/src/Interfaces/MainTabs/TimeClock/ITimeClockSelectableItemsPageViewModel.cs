/*
 * Declares a searchable page of selectable time clock items grouped under string keys. A separate
 * default item has its own description, selection command, and selected and visible flags, apart
 * from the grouped items and their own selection command.
 */
using SyreRa.Components.DisplayModels;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.TimeClock
{
    public interface ITimeClockSelectableItemsPageViewModel : INavigatingViewModel
    {
        ICommand CancelSearch { get; }
        string DefaultItemDescription { get; set; }

        ICommand DefaultItemSelected { get; }
        ICommand GroupedItemSelected { get; }
        bool IsDefaultItemSelected { get; set; }
        bool IsDefaultItemVisible { get; set; }
        string PageTitle { get; set; }
        string SearchBarText { get; set; }
        ICommand SearchEntries { get; }
        /// <summary>
        /// This collection is settable, so an implementation may replace the whole grouped
        /// collection and not only change its contents.
        /// </summary>
        ObservableRangeCollection<Grouping<string, SelectableItemDisplayModel>> SelectableTimeClockItems { get; set; }
        bool ShowCancelButton { get; set; }
        bool ShowNoResultsScreen { get; set; }
    }
}
