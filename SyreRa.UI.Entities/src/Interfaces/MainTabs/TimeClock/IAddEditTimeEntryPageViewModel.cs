/*
 * Describes adding or editing a time clock entry: nullable clock in, clock out and total hours as
 * TimeSpan, and a nullable entry date with a get-only date format string. It also holds the
 * selected employee, entry type, project and activity names, a note and a reason for change. Flags
 * cover a time zone warning, negative totals and live-entry editing.
 */
using System;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.TimeClock
{
    public interface IAddEditTimeEntryPageViewModel : INavigatingViewModel
    {
        TimeSpan? ClockInDisplay { get; set; }
        TimeSpan? ClockOutDisplay { get; set; }
        bool CanManageTimeClock { get; set; }
        ICommand ClockInValueSelected { get; }
        ICommand ClockOutValueSelected { get; }
        string DateFormat { get; }
        DateTime? EntryDate { get; set; }
        bool IsTimeZoneWarningVisible { get; set; }
        bool IsTotalHoursNegative { get; set; }
        bool IsReasonForChangeVisible { get; set; }
        string Note { get; }
        string SelectedEmployeeName { get; set; }
        string SelectedEntryTypeName { get; set; }
        string SelectedProjectName { get; set; }
        string SelectedActivityName { get; set; }
        string ReasonForChange { get; set; }
        TimeSpan? TotalHoursDisplay { get; set; }
        ICommand UpdateTimeClockEntry { get; }
        ICommand NavigateToSelectablePage { get; }
        ICommand TotalHoursValueSelected { get; }
        bool IsEditingLiveEntry { get; set; }
    }
}
