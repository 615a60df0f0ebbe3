/*
 * Contract for the projects filter: get-only groups of selectable items keyed by string, and an
 * AdjustFilters command.
 */
using SyreRa.Components.DisplayModels;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects
{
    public interface IProjectsFilterPageViewModel : INavigatingViewModel
    {
        ObservableRangeCollection<Grouping<string, SelectableItemDisplayModel>> FilterGroups { get; }
        ICommand AdjustFilters { get; }
    }
}
