/*
 * Declares notification trigger type settings: a get-only collection of selectable types, a
 * ToggleType command and a separate UpdateTypes command.
 */
using SyreRa.Components.DisplayModels;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.Settings
{
    public interface ITypesSettingsPageViewModel : INavigatingViewModel
    {
        ObservableRangeCollection<SelectableItemDisplayModel> NotificationTriggerTypes { get; }
        ICommand ToggleType { get; }
        ICommand UpdateTypes { get; }
    }
}
