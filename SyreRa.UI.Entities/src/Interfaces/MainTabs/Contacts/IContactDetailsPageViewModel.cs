/*
 * Describes a contact detail page: the current contact, address and directions flags, call, email
 * and directions commands, long-press menus, and grouped two-row display items with a selection
 * command.
 */
using SyreRa.UI.Entities.DisplayModels.Contacts;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using MvvmHelpers;
using MvvmHelpers.Commands;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Contacts
{
    public interface IContactDetailsPageViewModel : INavigatingViewModel
    {
        // Commands & isEnabled
        ICommand CallPhoneNumber { get; }

        FullContactDisplayModel CurrentContact { get; }

        ICommand GetDirections { get; }

        ICommand NavigateToEdit { get; }

        ICommand SendEmail { get; }

        bool ShowAddress { get; set; }

        bool ShowDirectionsButton { get; set; }
        ICommand ShowAddressLongPressMenu { get; }

        ICommand ShowEmailLongPressMenu { get; }

        ICommand ShowPhoneLongPressMenu { get; }

        /// <summary>
        /// Each group key is a Tuple of a string and a bool, paired with DefaultTwoRowDisplayModel
        /// rows.
        /// </summary>
        ObservableRangeCollection<Grouping<System.Tuple<string, bool>, DefaultTwoRowDisplayModel>> DisplayList { get; }

        ICommand DisplayItemSelected { get; }

        ICommand NavigateToAddOpportunity { get; }
    }
}
