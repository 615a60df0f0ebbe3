/*
 * Declares time clock operations: reading settings, active users, day entries for a date range and
 * employee list, and single entries with their change history. It also covers clocking in,
 * clocking out and switching entries, each with an isOffline flag. Queued messages can be read
 * back and processed, and the saved queue list has the type that IsTimeEntrySynced accepts as its
 * optional second argument.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using SyreRa.Core.Entities.Interfaces.MessageQueues.TimeClock;
using SyreRa.Core.Entities.Responses;
using SyreRa.Core.Entities.Responses.TimeClock;

namespace SyreRa.Core.Entities.Interfaces.Repositories.TimeClock
{
    public interface ITimeClockRepository
    {
        Task<TimeClockData> GetTimeClockData(bool skipCallToService = false);
        Task<List<TimeClockUser>> GetActiveTimeClockUsers();
        Task<TimeClockDayEntries> GetTimeClockDayEntries(DateTime startDate, DateTime endDate, List<int> employeeIdList);
        Task<TimeClockEntry> GetTimeClockEntryDetails(int timeEntryId);
        Task<EntryHistoryList> GetTimeEntryChangeHistory(int entryId);
        Task<OperationResult> ClockInAsync(TimeClockEntry entry, bool isOffline);
        Task<bool> ProcessQueueMessages();
        Task<ClockOutOperationResult> ClockOutAsync(TimeClockEntry entry, bool isOffline);
        Task<SwitchTimeEntryResponse> SwitchTimeEntryAsync(TimeClockEntry entryToClockOut, TimeClockEntry entryToSwitchTo, bool isOffline);
        Task<bool> IsTimeEntrySynced(TimeClockEntry entry, List<TimeClockQueueMessage> timeClockQueueMessages = null);
        Task<List<TimeClockQueueMessage>> GetSavedTimeClockQueuedMessages();
    }
}
