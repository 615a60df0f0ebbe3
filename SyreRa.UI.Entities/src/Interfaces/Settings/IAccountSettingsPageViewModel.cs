/*
 * On top of the navigation and search contracts, this adds a selectable item collection, a page
 * title and one command that updates the chosen accounting setting.
 */
using SyreRa.Components.DisplayModels;
using SyreRa.UI.Entities.Interfaces.MainTabs;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.Settings
{
    /// <summary>
    /// Single-choice list of accounting settings with search from ISyreRaSearchViewModel.
    /// </summary>
    public interface IAccountSettingsPageViewModel : INavigatingViewModel, ISyreRaSearchViewModel
    {
        ObservableRangeCollection<SelectableItemDisplayModel> SelectableItems { get; set; }
        ICommand UpdateSelectedAccountingSetting { get; }
        string PageTitle { get; set; }
    }
}
