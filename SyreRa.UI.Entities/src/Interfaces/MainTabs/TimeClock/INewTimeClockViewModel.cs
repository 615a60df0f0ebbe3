/*
 * The main time clock contract. It holds the selected project, entry type and activity as
 * selectable items, and clock in, clock out and switch commands with progress and readiness flags.
 * It also has logged time texts for the current entry, the day and the week, notes, and a map with
 * pins, user location and a target span.
 */
using SyreRa.Components.DisplayModels;
using MvvmHelpers;
using System.Windows.Input;
using Xamarin.Forms.Maps;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.TimeClock
{
    public interface INewTimeClockViewModel : INavigatingViewModel
    {
        ICommand CancelSwitch { get; }
        bool CanSwitchEntry { get; set; }
        ICommand ClockIn { get; }
        ICommand ClockOut { get; }
        ICommand CompleteSwitch { get; }
        bool HasRequiredData { get; set; }
        bool IsMapVisible { get; set; }
        bool IsMissingRequiredData { get; set; }
        bool IsNavigatingToProjects { get; set; }
        bool IsSelectedProjectChanged { get; }
        bool IsSwitchInProgress { get; set; }
        bool IsUserLocationVisible { get; set; }
        string LoggedTimeForCurrentEntry { get; set; }
        string LoggedTimeForTheDay { get; set; }
        string LoggedTimeForTheWeek { get; set; }
        /// <summary>
        /// MoveMapTo is a Xamarin.Forms.Maps MapSpan, a center position with latitude and longitude
        /// extents.
        /// </summary>
        MapSpan MoveMapTo { get; set; }
        ICommand NavigateToSelectablePage { get; }
        ICommand NotesClicked { get; }
        string NotesText { get; set; }
        ObservableRangeCollection<CustomPinDisplayModel> PinDisplayModels { get; }
        ICommand RequestUserLocationPermission { get; }
        SelectableItemDisplayModel SelectedActivity { get; set; }
        SelectableItemDisplayModel SelectedEntryType { get; set; }
        SelectableItemDisplayModel SelectedProject { get; set; }
        bool ShowClockInView { get; set; }
        bool ShowClockOutView { get; set; }
        bool ShowTimers { get; }
        ICommand StartSwitch { get; }
    }
}
