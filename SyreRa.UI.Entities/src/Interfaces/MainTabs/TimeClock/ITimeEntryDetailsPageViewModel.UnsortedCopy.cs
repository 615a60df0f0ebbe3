/*
 * Declares what the time entry details page binds to: display strings, visibility and indicator
 * flags, the map region and pins, the change history list, and the clock-out and edit commands, on
 * top of INavigatingViewModel. TimeEntryDetailsPageViewModel implements it, and its read-only
 * members are computed from the entry that view model holds. Other view models name this interface
 * as the sender type when data is sent to them through SendDataToModel.
 */
using System.Windows.Input;

using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Models.TimeClock;
using SyreRa.UI.Entities.DisplayModels.TimeClock;

using MvvmHelpers;

using Xamarin.Forms.Maps;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.TimeClock
{
    public interface ITimeEntryDetailsPageViewModel : INavigatingViewModel
    {
        string ClockInDisplay { get; set; }

        string ClockOutDisplay { get; set; }

        bool CanManageTimeClock { get; set; }

        bool IsClockOutButtonVisible { get; set; }

        bool IsManualEntry { get; set; }

        MapSpan MoveMapTo { get; set; }

        ObservableRangeCollection<CustomPinDisplayModel> Pins { get; set; }

        ObservableRangeCollection<TimeEntryHistoryDisplayModel> ChangeHistoryList { get; set; }

        bool ShowClockInIndicatorImage { get; set; }

        bool ShowClockOutIndicatorImage { get; set; }

        bool ShowMap { get; set; }

        string TotalHoursDisplay { get; set; }

        string EntryDateDisplay { get; set; }

        bool ShowNoLocationTimeEntryBanner { get; set; }

        string NoLocationTimeEntryBannerText { get; set; }

        bool ShowOffSiteTimeEntryBanner { get; set; }

        string OffSiteTimeEntryBannerText { get; set; }

        string ClockInIndicatorImageSource { get; set; }

        string ClockOutIndicatorImageSource { get; set; }

        /// <summary>
        /// Computed in the implementation from TotalHoursDisplay, so a total of "7:45" reads "7h
        /// 45m" and a blank total reads empty.
        /// </summary>
        string TotalLoggedHoursMapDisplay { get; }

        ICommand ClockOut { get; }

        ICommand NavigateToEditEntry { get; }

        string ActivityName { get; }

        bool CanEditTimeEntry { get; set; }

        string EmployeeName { get; }

        string EntryTypeName { get; }

        string Note { get; }

        string ProjectName { get; }
        bool IsTimeEntrySynced { get; set; }
    }
}
