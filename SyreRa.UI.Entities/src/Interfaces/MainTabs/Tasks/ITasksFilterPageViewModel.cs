/*
 * Holds selectable task filter items grouped by string key and a PersistTaskFilter command.
 */
using SyreRa.Components.DisplayModels;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Tasks
{
    public interface ITasksFilterPageViewModel : INavigatingViewModel
    {
        ICommand PersistTaskFilter { get; }
        ObservableRangeCollection<Grouping<string, SelectableItemDisplayModel>> TaskItemsFilterDisplayList { get; set; }
    }
}
