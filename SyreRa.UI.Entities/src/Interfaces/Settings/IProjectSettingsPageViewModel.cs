/*
 * Declares project notification settings: a get-only collection of selectable project groups and a
 * command that updates the group.
 */
using SyreRa.Components.DisplayModels;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.Settings
{
    public interface IProjectSettingsPageViewModel : INavigatingViewModel
    {
        ObservableRangeCollection<SelectableItemDisplayModel> ProjectGroups { get; }
        ICommand UpdateGroup { get; }
    }
}
