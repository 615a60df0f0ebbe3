/*
 * Declares a page that shows one time entry. It exposes names, a note, formatted clock-in,
 * clock-out, date and hours strings, a change history list, and a map with pins and a settable
 * MapSpan. Flags choose which banners, indicator images, map and clock-out button appear, whether
 * the entry can be edited or managed, and whether it is synced.
 */
using System.Windows.Input;
using SyreRa.Components.DisplayModels;
using SyreRa.UI.Entities.DisplayModels.TimeClock;
using MvvmHelpers;
using Xamarin.Forms.Maps;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.TimeClock
{
    public interface ITimeEntryDetailsPageViewModel : INavigatingViewModel
    {
        /// <summary>
        /// Get-only members such as this one, EmployeeName, EntryTypeName, Note, ProjectName and
        /// TotalLoggedHoursMapDisplay cannot be assigned through the interface.
        /// </summary>
        string ActivityName { get; }
        bool CanEditTimeEntry { get; set; }
        bool CanManageTimeClock { get; set; }
        ObservableRangeCollection<TimeEntryHistoryDisplayModel> ChangeHistoryList { get; set; }
        string ClockInDisplay { get; set; }
        string ClockInIndicatorImageSource { get; set; }
        ICommand ClockOut { get; }
        string ClockOutDisplay { get; set; }
        string ClockOutIndicatorImageSource { get; set; }
        string EmployeeName { get; }
        string EntryDateDisplay { get; set; }
        string EntryTypeName { get; }
        bool IsClockOutButtonVisible { get; set; }
        bool IsManualEntry { get; set; }
        MapSpan MoveMapTo { get; set; }
        ICommand NavigateToEditEntry { get; }
        string NoLocationTimeEntryBannerText { get; set; }
        string Note { get; }
        string OffSiteTimeEntryBannerText { get; set; }
        ObservableRangeCollection<CustomPinDisplayModel> Pins { get; set; }
        string ProjectName { get; }
        bool ShowClockInIndicatorImage { get; set; }
        bool ShowClockOutIndicatorImage { get; set; }
        bool ShowMap { get; set; }
        bool ShowNoLocationTimeEntryBanner { get; set; }
        bool ShowOffSiteTimeEntryBanner { get; set; }
        string TotalHoursDisplay { get; set; }
        string TotalLoggedHoursMapDisplay { get; }
        bool IsTimeEntrySynced { get; set; }
    }
}
