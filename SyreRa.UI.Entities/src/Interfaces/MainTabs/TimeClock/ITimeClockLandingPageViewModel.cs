/*
 * Declares the time clock landing page: a collection of tab view models and a command that adds a
 * new time entry.
 */
using SyreRa.UI.Entities.ViewModels;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.TimeClock
{
    public interface ITimeClockLandingPageViewModel : INavigatingViewModel
    {
        ICommand AddNewTimeEntry { get; }
        ObservableRangeCollection<CustomTabViewModel> TabsList { get; }
    }
}
