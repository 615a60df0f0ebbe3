/*
 * Describes a contact list grouped under char keys, with search text, cancel, filter, add and
 * no-results flags, and commands to add, filter, refresh, select a contact and react to text
 * changes.
 */
using SyreRa.UI.Entities.DisplayModels.Contacts;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Contacts
{
    public interface IContactsPageViewModel : INavigatingViewModel
    {
        // Commands
        ICommand AddContact { get; }

        ICommand CancelSearch { get; }

        ObservableRangeCollection<Grouping<char, FullContactDisplayModel>> Contacts { get; }

        ICommand ItemSelected { get; }

        ICommand NavigateToFilterPage { get; }

        ICommand RefreshData { get; }

        string SearchText { get; set; }

        bool ShowAddToolbarItem { get; }

        bool ShowCancel { get; }

        bool ShowFilterButton { get; }

        /// <summary>
        /// Only this Show flag is settable; the other Show flags are read-only.
        /// </summary>
        bool ShowNoResultsScreen { get; set; }

        bool ShowSearchButtons { get; }

        ICommand TextChanged { get; }
    }
}
