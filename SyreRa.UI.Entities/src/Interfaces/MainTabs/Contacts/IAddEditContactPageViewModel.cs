/*
 * Describes a contact form for adding or editing a contact: name, company, image, primary and
 * secondary email, address, phone numbers and a chosen contact type, with a command to save the
 * contact.
 */
using SyreRa.Components.DisplayModels;
using SyreRa.UI.Entities.DisplayModels.Contacts;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Contacts
{
    public interface IAddEditContactPageViewModel : INavigatingViewModel
    {
        AddressDisplayModel Address { get; set; }

        string Company { get; set; }

        /// <summary>
        /// Get-only, like PhoneNumbers, so both collections are edited in place;
        /// SelectedContactType uses the same SelectableItemDisplayModel type as these entries.
        /// </summary>
        ObservableRangeCollection<SelectableItemDisplayModel> ContactTypes { get; }

        string FirstName { get; set; }

        string ImageUrl { get; set; }

        bool IsEditingPrimaryEmailAllowed { get; set; }

        string LastName { get; set; }

        ObservableRangeCollection<PhoneNumberDisplayModel> PhoneNumbers { get; }

        string PrimaryEmail { get; set; }

        ICommand PrimaryEmailTapped { get; }

        string SecondaryEmail { get; set; }

        SelectableItemDisplayModel SelectedContactType { get; set; }

        string Title { get; }

        ICommand UpdateContact { get; }
    }
}
