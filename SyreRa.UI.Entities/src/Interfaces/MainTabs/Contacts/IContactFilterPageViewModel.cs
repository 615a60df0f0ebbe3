/*
 * Exposes selectable contact types and a command that fires when one is selected.
 */
using SyreRa.Components.DisplayModels;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Contacts
{
    public interface IContactFilterPageViewModel : INavigatingViewModel
    {
        ObservableRangeCollection<SelectableItemDisplayModel> ContactTypes { get; set; }

        ICommand ContactTypeSelected { get; }
    }
}
