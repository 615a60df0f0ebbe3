/*
 * Holds selectable employees grouped by string key and an EmployeeSelected command.
 */
using SyreRa.Components.DisplayModels;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.TimeClock
{
    public interface ITimeClockEntriesFilterPageViewModel : INavigatingViewModel
    {
        ObservableRangeCollection<Grouping<string, SelectableItemDisplayModel>> EmployeesList { get; set; }
        ICommand EmployeeSelected { get; }
    }
}
