/*
 * Declares the asynchronous time clock contract: clocking in and out, editing and switching
 * entries, and reading clock data, day entries, entry details, change history and active users.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses;
using SyreRa.Core.Entities.Responses.TimeClock;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyreRa.Core.Entities.Interfaces.Services
{
    public interface ITimeClockService
    {
        /// <summary>
        /// The offline flag defaults to false when it is omitted.
        /// </summary>
        Task<OperationResult> ClockIn(TimeClockEntry entry, bool isClockedInOffline = false);
        Task<ClockOutOperationResult> ClockOut(TimeClockEntry entry, bool isClockedOutOffline = false);
        Task<string> GetTimeClockData();
        /// <summary>
        /// The read methods return plain strings rather than typed results.
        /// </summary>
        Task<string> GetTimeClockDayEntries(DateTime startDate, DateTime endDate, List<int> employeeIdList);
        Task<string> GetTimeClockEntryDetails(int timeEntryId);
        Task<string> GetTimeEntryChangeHistory(int entryId);
        Task<string> GetActiveTimeClockUsers();
        Task<OperationResult> UpdateTimeClockEntry(TimeClockEntry entry, string reasonForChange, bool shouldAdjustOtherEntries, bool didUpdateOffline = false);
        /// <summary>
        /// Takes the entry to clock out and the entry to switch to. Unlike the other writes,
        /// didUpdateOffline has no default here.
        /// </summary>
        Task<SwitchTimeEntryResponse> SwitchTimeEntry(TimeClockEntry entryToClockOut, TimeClockEntry entryToSwitch, bool didUpdateOffline);
    }
}
