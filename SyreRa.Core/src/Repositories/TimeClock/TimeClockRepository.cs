using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Constants.Repository;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Exceptions;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Interfaces.MessageQueues.TimeClock;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories.TimeClock;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses;
using SyreRa.Core.Entities.Responses.TimeClock;
using SyreRa.Core.Entities.Repository;

namespace SyreRa.Core.Repositories.TimeClock
{
    public class TimeClockRepository : BaseServiceRepository, ITimeClockRepository
    {
        /// <summary>
        /// Remote side of every operation. Direct user actions pass false as the trailing bool
        /// argument, and queue replay in HandleClockOperation passes true.
        /// </summary>
        private readonly ITimeClockService _timeClockService;
        /// <summary>
        /// Reads and saves every document used here: time clock data, day entries, offline entries
        /// and queue messages, each under a constant DocumentId plus a string DocumentKey.
        /// </summary>
        private readonly IDataStorageServices _dataStorageServices;
        /// <summary>
        /// Receives the CustomHttpException instances caught during replay and one event per
        /// processed queue message.
        /// </summary>
        private readonly IAnalyticsService _analyticsService;

        public TimeClockRepository(ITimeClockService service, IDataStorageServices dataStorageServices, IAnalyticsService analyticsService)
        {
            _timeClockService = service;
            _dataStorageServices = dataStorageServices;
            _analyticsService = analyticsService;
        }

        /// <summary>
        /// Internal write paths call this with true so Retrieve's second argument is false;
        /// UpdateTimeClockDataAndEntries uses the default false, which passes true like the other
        /// public getters.
        /// </summary>
        public async Task<TimeClockData> GetTimeClockData(bool skipCallToService = false)
        {
            var baseDocument = new DocumentBase
            {
                DocumentId = TimeClockRepositoryConstants.TimeClockDataDocumentId,
                DocumentKey = "TimeClockData",
                RetrievalTask = async () => await GetTimeClockDataInternal()
            };

            // The third argument is false in every Retrieve call in this class; only the second
            // varies, and only through this method.
            var result = await _dataStorageServices.Retrieve(baseDocument, !skipCallToService, false);

            return DeserializeRawContent<TimeClockData>(result.RawContent);
        }

        public async Task<List<TimeClockUser>> GetActiveTimeClockUsers()
        {
            // Uses the same DocumentId as GetTimeClockData but its own DocumentKey, so the two
            // results are kept apart by key alone.
            var baseDocument = new DocumentBase
            {
                DocumentId = TimeClockRepositoryConstants.TimeClockDataDocumentId,
                RetrievalTask = async () => await GetTimeClockUsersInternal(),
                DocumentKey = "TimeClockUsers"
            };

            var result = await _dataStorageServices.Retrieve(baseDocument, true, false);

            return DeserializeRawContent<List<TimeClockUser>>(result.RawContent);
        }

        public async Task<TimeClockDayEntries> GetTimeClockDayEntries(DateTime startDate, DateTime endDate, List<int> employeeIdList)
        {
            // The key is fixed and does not include the dates or employee ids, unlike the per-id
            // keys used for entry details and history below.
            var baseDocument = new DocumentBase
            {
                DocumentId = TimeClockRepositoryConstants.TimeClockEntriesDocumentId,
                RetrievalTask = async () => await GetTimeClockDayEntriesInternal(startDate, endDate, employeeIdList),
                DocumentKey = "TimeClockDayEntries"
            };

            var result = await _dataStorageServices.Retrieve(baseDocument, true, false);

            return DeserializeRawContent<TimeClockDayEntries>(result.RawContent);
        }

        public async Task<TimeClockEntry> GetTimeClockEntryDetails(int timeEntryId)
        {
            // The key is built from timeEntryId, so each entry's details get their own key under
            // the shared details DocumentId.
            var baseDocument = new DocumentBase
            {
                DocumentId = TimeClockRepositoryConstants.TimeEntryDetailsDocumentId,
                RetrievalTask = async () => await GetTimeEntryDetailsInternal(timeEntryId),
                DocumentKey = TimeClockRepositoryConstants.GetTimeClockEntryDetailsDocument(timeEntryId)
            };

            var result = await _dataStorageServices.Retrieve(baseDocument, true, false);

            return DeserializeRawContent<TimeClockEntry>(result.RawContent);
        }

        public async Task<EntryHistoryList> GetTimeEntryChangeHistory(int entryId)
        {
            // The key is built from entryId in the same way as the details key, under the history
            // DocumentId.
            var baseDocument = new DocumentBase
            {
                DocumentId = TimeClockRepositoryConstants.TimeEntryHistoryDocumentId,
                RetrievalTask = async () => await GetTimeEntryHistoryInternal(entryId),
                DocumentKey = TimeClockRepositoryConstants.GetTimeEntryChangeHistorysDocument(entryId)
            };

            var result = await _dataStorageServices.Retrieve(baseDocument, true, false);

            return DeserializeRawContent<EntryHistoryList>(result.RawContent);
        }

        /// <summary>
        /// Decides whether a local entry has reached the server by searching the stored queue for a
        /// Successful message tied to its GUID. Callers checking many entries can pass the list
        /// once to avoid reloading it.
        /// </summary>
        public async Task<bool> IsTimeEntrySynced(TimeClockEntry entry, List<TimeClockQueueMessage> timeClockQueueMessages = null)
        {
            // Entries without a GUID never went through the offline path (SetBaseOfflineEntry
            // assigns one), so there is nothing pending for them.
            if (entry.EntryGUID == Guid.Empty)
            {
                return true;
            }

            // A null list is loaded from storage; an empty list passed in is used as given.
            timeClockQueueMessages ??= await GetSavedTimeClockQueuedMessages();

            // With no messages stored at all, for example after the week-old ones were pruned, the
            // entry is treated as synced.
            if (!timeClockQueueMessages.Any())
            {
                return true;
            }

            var isMessageProcessed = false;

            // An open entry only needs some Successful message with its own GUID, whatever the
            // operation type.
            if (!entry.EndTime.HasValue)
            {
                isMessageProcessed = timeClockQueueMessages
                    .Any(x => x.EntryGUID == entry.EntryGUID && x.Status == QueueMessageStatus.Successful);
            }
            else
            {
                // A closed entry needs a Successful ClockOut or UpdateTimeEntry for its GUID, or a
                // Successful SwitchTimeEntry that names it as the entry switched from. The && and
                // || grouping applies the Successful check to both alternatives.
                isMessageProcessed = timeClockQueueMessages
                        .Any(x => (x.EntryGUID == entry.EntryGUID && (x.OperationType == TimeClockOperationType.ClockOut || x.OperationType == TimeClockOperationType.UpdateTimeEntry)
                        || (x.TimeEntryGuidToSwitchFrom == entry.EntryGUID && x.OperationType == TimeClockOperationType.SwitchTimeEntry)) && x.Status == QueueMessageStatus.Successful);
            }

            return isMessageProcessed;
        }

        /// <summary>
        /// Offline, the result is built locally and the entry is queued; online, the service
        /// decides. The local display and time clock data are changed only when the result has no
        /// validation errors.
        /// </summary>
        public async Task<OperationResult> ClockInAsync(TimeClockEntry entry, bool isOffline)
        {
            var intendedOperation = TimeClockOperationType.ClockIn;

            OperationResult result;

            if (isOffline)
            {
                // Offline placeholder result: -1 is the item id that means no server id yet, and
                // empty error values make the success check below pass.
                result = new OperationResult
                {
                    ItemId = -1,
                    ValidationError = false,
                    ValidationErrorList = Array.Empty<int>()
                };

                // The returned operation type, not ClockIn itself, is passed on, because an
                // existing unsent ClockIn message for the same GUID is turned into UpdateTimeEntry
                // instead of adding a second message.
                intendedOperation = await UpdateTimeClockOfflineMessageQueue(intendedOperation, entry);
            }
            else
            {
                result = await _timeClockService.ClockIn(entry, false);
            }

            // A failing result, or a null one from the service, is returned as is and no local
            // state changes.
            if (result != null && !(result.ValidationErrorList.Any()) && !result.ValidationError)
            {
                // Offline this stores -1, which later lookups treat as having no server id.
                entry.TimeEntryId = result.ItemId;

                // isOffline doubles as the sync flag, so the entry is copied into the offline
                // entries store only when it was queued.
                await UpdateTimeEntriesForSyncAndDisplay(entry, intendedOperation, isOffline);
                // ClockIn only replaces CurrentEntry; the logged day and week totals are left as
                // stored.
                await UpdateOfflineTimeClockData(TimeClockOperationType.ClockIn, entry);
            }

            return result;
        }

        /// <summary>
        /// Clock out works like clock in. The difference is that the day and week totals are
        /// carried forward from stored data when offline, and from the server's response when
        /// online. Offline, the entry's own duration is added to them.
        /// </summary>
        public async Task<ClockOutOperationResult> ClockOutAsync(TimeClockEntry entry, bool isOffline)
        {
            var timeEntryDurationToExtend = 0;

            var intendedOperation = TimeClockOperationType.ClockOut;

            // Read before any writes, so offline totals and the GMT offset come from the state
            // before this clock-out.
            var timeClockData = await GetTimeClockData(true);

            ClockOutOperationResult result;

            long existingLoggedTimeForDay, existingLoggedTimeForWeek;

            if (isOffline)
            {
                // If this entry's ClockIn is still waiting in the queue, the queued message
                // becomes UpdateTimeEntry, so replay sends one update carrying the end time
                // instead of a clock in followed by a clock out.
                intendedOperation = await UpdateTimeClockOfflineMessageQueue(intendedOperation, entry);

                result = new ClockOutOperationResult
                {
                    ItemId = -1,
                    ValidationErrorList = Array.Empty<int>()
                };

                // Offline totals start from the stored values and are extended below by this
                // entry's duration.
                existingLoggedTimeForDay = timeClockData.LoggedTimeForTheDay;
                existingLoggedTimeForWeek = timeClockData.LoggedTimeForTheWeek;
            }
            else
            {
                // An entry clocked in offline only gets a server id after replay. This copies it
                // from a Successful queue message so the service receives the real id.
                await SetTimeEntryIdForCurrentOfflineEntryToOperate(entry);

                result = await _timeClockService.ClockOut(entry, false);

                if (result != null && !(result.ValidationErrorList.Any()) && !result.ValidationError)
                {
                    existingLoggedTimeForDay = result.LoggedTimeForTheDay;
                    existingLoggedTimeForWeek = result.LoggedTimeForTheWeek;
                }
                else
                {
                    // Failures return before any local write, leaving the display entries and
                    // totals unchanged.
                    return result;
                }
            }

            // Sets EndTime to the current UTC time and LoggedTime from StartTimeUtc before the
            // duration below is read, on both the online and offline paths.
            await UpdateTimeEntriesForSyncAndDisplay(entry, intendedOperation, isOffline);

            if (isOffline && entry.EndTime != null && entry.StartTimeUtc != null)
            {
                // Example: StartTimeUtc 08:00 and EndTime 12:30 give 16,200,000 ms added to both
                // totals; online the value stays 0 because the server totals already include it.
                timeEntryDurationToExtend = (entry.EndTime - entry.StartTimeUtc).Value.TotalMilliseconds.ToInt();
                // True when start and end fall on different dates after applying the stored GMT
                // offset, the same test that makes the display split the entry per day.
                result.WillClockOutResultInMultipleEntries = IsTimeEntryClockOutOnDifferentDate(entry.StartTimeUtc, entry.EndTime, timeClockData.ActualGMTOffSetMilliSeconds);
            }

            // Passing null as the current entry clears CurrentEntry, since nothing is clocked in
            // after a clock out.
            await UpdateOfflineTimeClockData(TimeClockOperationType.ClockOut,
                null,
                existingLoggedTimeForDay,
                existingLoggedTimeForWeek,
                timeEntryDurationToExtend);

            return result;
        }

        /// <summary>
        /// Clocks out one entry and clocks in another as a single operation. Offline it is queued
        /// as one SwitchTimeEntry message; locally it is displayed as a separate clock out and
        /// clock in.
        /// </summary>
        public async Task<SwitchTimeEntryResponse> SwitchTimeEntryAsync(TimeClockEntry entryToClockOut, TimeClockEntry entryToSwitchTo, bool isOffline)
        {
            var timeEntryDurationToExtend = 0;

            long existingLoggedTimeForDay, existingLoggedTimeForWeek;

            SwitchTimeEntryResponse result;

            if (isOffline)
            {
                var timeClockData = await GetTimeClockData(true);

                // The returned type is ignored: a switch never rewrites an existing ClockIn
                // message, so it always adds a new message keyed by the entry switched to.
                await UpdateTimeClockOfflineMessageQueue(TimeClockOperationType.SwitchTimeEntry, entryToClockOut, entryToSwitchTo);

                result = new SwitchTimeEntryResponse
                {
                    ItemId = -1,
                    ValidationErrorList = Array.Empty<int>(),
                    ValidationError = false
                };

                existingLoggedTimeForDay = timeClockData.LoggedTimeForTheDay;
                existingLoggedTimeForWeek = timeClockData.LoggedTimeForTheWeek;
            }
            else
            {
                await SetTimeEntryIdForCurrentOfflineEntryToOperate(entryToClockOut);

                result = await _timeClockService.SwitchTimeEntry(entryToClockOut, entryToSwitchTo, false);

                if (result != null && !(result.ValidationErrorList.Any()) && !result.ValidationError)
                {
                    existingLoggedTimeForDay = result.LoggedTimeForTheDay;
                    existingLoggedTimeForWeek = result.LoggedTimeForTheWeek;
                }
                else
                {
                    return result;
                }
            }

            // Only a server id is copied; offline the new entry keeps whatever TimeEntryId it had.
            if (result.ItemId != -1)
            {
                entryToSwitchTo.TimeEntryId = result.ItemId;
            }

            // Clock-out goes first so the old entry gets its EndTime before the new one gets its
            // start time from the same clock.
            await UpdateTimeEntriesForSyncAndDisplay(entryToClockOut, TimeClockOperationType.ClockOut, isOffline);
            await UpdateTimeEntriesForSyncAndDisplay(entryToSwitchTo, TimeClockOperationType.ClockIn, isOffline);

            if (isOffline && entryToClockOut.EndTime != null && entryToClockOut.StartTimeUtc != null)
            {
                timeEntryDurationToExtend = (entryToClockOut.EndTime - entryToClockOut.StartTimeUtc).Value.TotalMilliseconds.ToInt();
                // Uses whole elapsed days, so this is true only for spans of at least 24 hours; a
                // 3 hour span crossing midnight gives Days 0 and false, unlike the date comparison
                // used in ClockOutAsync.
                result.WillCreateMultipleTimeEntries = (entryToClockOut.EndTime.Value.Subtract(entryToClockOut.StartTimeUtc.Value)).Days > 0;
            }

            // The new entry becomes CurrentEntry, and the totals are extended by the old entry's
            // duration as in a clock out.
            await UpdateOfflineTimeClockData(TimeClockOperationType.SwitchTimeEntry,
                entryToSwitchTo,
                existingLoggedTimeForDay,
                existingLoggedTimeForWeek,
                timeEntryDurationToExtend);

            return result;
        }

        /// <summary>
        /// Gives both entries a GUID if they lack one, then queues the operation keyed by those
        /// GUIDs. The switch-to entry is optional and leaves Guid.Empty when absent.
        /// </summary>
        private async Task<TimeClockOperationType> UpdateTimeClockOfflineMessageQueue(TimeClockOperationType intendedOperationType, TimeClockEntry currentEntryToOperate, TimeClockEntry timeEntryToSwitchTo = null)
        {
            SetBaseOfflineEntry(currentEntryToOperate);

            SetBaseOfflineEntry(timeEntryToSwitchTo);

            var timeEntryToSwitchToGuid = Guid.Empty;

            if (timeEntryToSwitchTo != null)
            {
                timeEntryToSwitchToGuid = timeEntryToSwitchTo.EntryGUID;
            }

            // The result can differ from the intended type when a pending ClockIn is folded into
            // UpdateTimeEntry.
            var actualOperationType = await UpdateTimeClockMessageQueue(intendedOperationType, currentEntryToOperate.EntryGUID, timeEntryToSwitchToGuid);

            return actualOperationType;
        }

        /// <summary>
        /// Replays queued offline operations against the service in creation order. It returns true
        /// once at least one replay call has returned, even if that result was a validation
        /// failure.
        /// </summary>
        public async Task<bool> ProcessQueueMessages()
        {
            var timeClockQueuedMessages = await GetSavedTimeClockQueuedMessages();

            // Ordering matters: a ClockIn must reach the server before the ClockOut or switch that
            // needs its server id.
            timeClockQueuedMessages = timeClockQueuedMessages.OrderBy(c => c.DateCreated).ToList();

            var receivedRemoteData = false;

            // Only Pending and Retrying messages are sent. Messages marked FailedRetryable or
            // Successful below are not picked up again by this method.
            var messagesToProcess = timeClockQueuedMessages.Where(x => x.Status == QueueMessageStatus.Pending || x.Status == QueueMessageStatus.Retrying).ToList();

            // Nothing is saved or refreshed when there is nothing to send.
            if (!messagesToProcess.Any())
            {
                return false;
            }

            // Every queued message should have its entry here under the message's EntryGUID, which
            // for a switch is the entry switched to.
            var entries = await GetSavedOfflineTimeClockEntries();

            TimeClockEntry timeEntryToSwitchFrom = null;

            await Task.Delay(500);

            foreach (var message in messagesToProcess)
            {
                TimeClockEntry entry = null;

                var validationErrorCode = string.Empty;

                try
                {
                    entry = entries.FirstOrDefault(c => c.EntryGUID == message.EntryGUID);

                    // A missing entry stops the whole run; this and all later messages keep their
                    // status, but the cleanup and saves after the loop still run.
                    if (entry == null)
                    {
                        break;
                    }

                    // For a switch, the old entry's server id must already be known. It is read
                    // from messages marked Successful earlier, including earlier in this same
                    // loop, because the status changes are made on the objects shared with
                    // timeClockQueuedMessages.
                    if (message.OperationType == TimeClockOperationType.SwitchTimeEntry)
                    {
                        timeEntryToSwitchFrom = entries.FirstOrDefault(x => x.EntryGUID == message.TimeEntryGuidToSwitchFrom);

                        await SetTimeEntryIdForCurrentOfflineEntryToOperate(timeEntryToSwitchFrom, timeClockQueuedMessages);

                        // Without a resolved old entry the switch is skipped for this run and
                        // stays Pending, and no analytics event is logged for it.
                        if (timeEntryToSwitchFrom == null || timeEntryToSwitchFrom.TimeEntryId == -1) { continue; }
                    }
                    else if (message.OperationType == TimeClockOperationType.ClockOut)
                    {
                        // ClockIn and UpdateTimeEntry messages carry the entry itself, so only
                        // ClockOut needs the server id looked up.
                        await SetTimeEntryIdForCurrentOfflineEntryToOperate(entry, timeClockQueuedMessages);
                    }

                    var result = await HandleClockOperation(entry, message.OperationType, timeEntryToSwitchFrom);

                    // Valid means the error list exists and is empty; a null list counts as
                    // invalid.
                    var isValid = result.ValidationErrorList?.Any() == false;

                    if (!receivedRemoteData)
                    {
                        receivedRemoteData = true;
                    }

                    // The server id is recorded on the message so later ClockOut or switch
                    // messages for the same GUID can resolve it through
                    // SetTimeEntryIdForCurrentOfflineEntryToOperate.
                    if (isValid)
                    {
                        message.Status = QueueMessageStatus.Successful;

                        if (result.ItemId != -1)
                        {
                            message.TimeEntryId = result.ItemId;
                        }
                    }
                    else
                    {
                        // A rejected operation is marked FailedRetryable with its first error code
                        // for the analytics event.
                        message.Status = QueueMessageStatus.FailedRetryable;
                        validationErrorCode = result.ValidationErrorList.First().ToString();
                    }
                }
                catch (CustomHttpException exception)
                {
                    _analyticsService.LogException(exception);
                    // Only CustomHttpException triggers retries; any other exception leaves this
                    // method.
                    var retryResult = await RetryMessage(entry, message, timeEntryToSwitchFrom);

                    // Null means all three retries failed, so the run stops and the remaining
                    // messages are left for a later call.
                    if (retryResult == null) { break; }

                    // A retry that returns validation errors is marked FailedRetryable; any other
                    // non-null result counts as Successful.
                    if (retryResult?.ValidationErrorList?.Any() == true)
                    {
                        message.Status = QueueMessageStatus.FailedRetryable;
                        validationErrorCode = retryResult.ValidationErrorList.First().ToString();
                    }
                    else
                    {
                        message.Status = QueueMessageStatus.Successful;

                        if (retryResult.ItemId != -1)
                        {
                            message.TimeEntryId = retryResult.ItemId;
                        }
                    }
                }

                // One event per handled message with its final status. UserId, StartTime and
                // EndTime are empty strings when the entry lacks them.
                var eventDictionary = new Dictionary<string, string>
                {
                    { "UserId", entry.UserId?.ToString() },
                    { "OperationType", message.OperationType.ToString() },
                    { "TimeEntryId", message.TimeEntryId.ToString() },
                    { "MessageStatus", message.Status.ToString() },
                    { "ValidationErrorCode", validationErrorCode },
                    { "StartTime", entry.StartTime.HasValue ? entry.StartTime.Value.ToString() : string.Empty },
                    { "EndTime", entry.EndTime.HasValue ? entry.EndTime.Value.ToString() : string.Empty },
                    { "Retries", message.Retries.ToString() }
                };

                _analyticsService.LogEvent("TimeClockQueueMessageProcessed", eventDictionary);

                entry = null;
            }

            //Clean up processed messages older than a week
            var currentDate = DateTime.Now;
            // The cut-off is seven days before DateTime.Now.
            currentDate = currentDate.AddDays(-7);

            // Pending and Retrying messages are kept whatever their age; Successful and
            // FailedRetryable ones go once they are older than the cut-off.
            timeClockQueuedMessages = timeClockQueuedMessages.Where(x => x.DateCreated >= currentDate
            || x.Status == QueueMessageStatus.Retrying
            || x.Status == QueueMessageStatus.Pending).ToList();

            await _dataStorageServices.Save(TimeClockRepositoryConstants.TimeClockQueueMessagesDocumentId, "TimeClockQueueMessages", timeClockQueuedMessages);

            //Clean up temp local entries that no longer have a queued message
            entries = entries.Where(c => timeClockQueuedMessages.Any(x => x.EntryGUID == c.EntryGUID)).ToList();

            // An entry is kept only if some remaining message has its GUID as EntryGUID; a match
            // on TimeEntryGuidToSwitchFrom alone does not keep it.
            await _dataStorageServices.Save(TimeClockRepositoryConstants.OfflineTimeClockEntriesDocumentId, "OfflineTimeClockDayEntries", entries);

            //Cleanup time entries and extend summary
            await UpdateTimeClockDataAndEntries();

            // False here still means every message was sent and handled.
            return receivedRemoteData;
        }

        /// <summary>
        /// Refreshes the time clock data and the last 30 days of day entries after replay so local
        /// documents reflect the server's results.
        /// </summary>
        private async Task UpdateTimeClockDataAndEntries()
        {
            await GetTimeClockData();

            var today = DateTime.Today;

            // Today's date at midnight with Unspecified kind; the start is the same moment 30 days
            // earlier.
            var endDate = new DateTime(today.Year, today.Month, today.Day, 0, 0, 0, DateTimeKind.Unspecified);
            var startDate = endDate.Subtract(TimeSpan.FromDays(30));

            // An empty employee id list is passed through to the service unchanged.
            await GetTimeClockDayEntries(startDate, endDate, new List<int>());
        }

        /// <summary>
        /// Loads a stored JSON list; a null or empty raw content gives a new empty list, so callers
        /// can filter and add without null checks.
        /// </summary>
        private async Task<List<T>> RetrieveDeserializedList<T>(DocumentBase documentBase)
        {
            var result = await _dataStorageServices.Retrieve(documentBase, true, false);

            return string.IsNullOrEmpty(result.RawContent) ? new List<T>() : DeserializeRawContent<List<T>>(result.RawContent);
        }

        private async Task SetTimeEntryIdForCurrentOfflineEntryToOperate(TimeClockEntry entryToOperate, List<TimeClockQueueMessage> timeClockQueueMessages = null)
        {
            // Nothing to do for a null entry or one that already has a real id; a null TimeEntryId
            // or -1 both lead to the lookup.
            if (entryToOperate == null || (entryToOperate.TimeEntryId != null && entryToOperate.TimeEntryId.Value != -1)) { return; }

            timeClockQueueMessages ??= await GetSavedTimeClockQueuedMessages();

            // Only Successful messages can carry a server id; a Pending ClockIn for the same GUID
            // is ignored.
            timeClockQueueMessages = timeClockQueueMessages.Where(x => x.Status == QueueMessageStatus.Successful).ToList();

            var processedMessage = timeClockQueueMessages.FirstOrDefault(x => x.EntryGUID == entryToOperate.EntryGUID);

            if (processedMessage != null)
            {
                // This can still copy -1 when the Successful result had ItemId -1, which leaves
                // the entry unresolved.
                entryToOperate.TimeEntryId = processedMessage.TimeEntryId;
            }
        }

        /// <summary>
        /// Rewrites the stored time clock data: CurrentEntry is always replaced, and the day and
        /// week totals are recomputed only for ClockOut and SwitchTimeEntry.
        /// </summary>
        private async Task UpdateOfflineTimeClockData(TimeClockOperationType operationType,
                                                      TimeClockEntry currentEntry,
                                                      long existingLoggedTimeForTheDay = 0,
                                                      long existingLoggedTimeForTheWeek = 0,
                                                      int durationToExtendLoggedHours = 0)
        {
            // Reads the stored document again instead of reusing the caller's copy, so changes
            // saved by UpdateTimeEntriesForSyncAndDisplay are not overwritten by stale data.
            var timeClockData = await GetTimeClockData(true);

            timeClockData.CurrentEntry = currentEntry;

            if (operationType == TimeClockOperationType.ClockOut || operationType == TimeClockOperationType.SwitchTimeEntry)
            {
                timeClockData.LoggedTimeForTheDay = CalculateLoggedTime(existingLoggedTimeForTheDay, durationToExtendLoggedHours, DurationPeriod.Day);
                timeClockData.LoggedTimeForTheWeek = CalculateLoggedTime(existingLoggedTimeForTheWeek, durationToExtendLoggedHours, DurationPeriod.Week);
            }

            await _dataStorageServices.Save(TimeClockRepositoryConstants.TimeClockDataDocumentId, "TimeClockData", timeClockData);
        }

        /// <summary>
        /// Adds timeToExtend to loggedTime and caps the result by period length: 1 day for Day, 7
        /// days for Week, and 1 day for any other value.
        /// </summary>
        private static long CalculateLoggedTime(long loggedTime, int timeToExtend, DurationPeriod durationPeriod)
        {
            var timeToExtendInMilliseconds = loggedTime + timeToExtend;

            var currentLoggedTimeSpan = TimeSpan.FromMilliseconds(timeToExtendInMilliseconds);

            var endDay = durationPeriod switch
            {
                DurationPeriod.Day => 1,
                DurationPeriod.Week => 7,
                _ => 1,
            };

            // Over the limit, the span minus itself is zero: 90,000,000 ms (25 hours) for Day has
            // TotalDays about 1.04, which is subtracted in full and returns 0. Exactly 86,400,000
            // ms is not over and is kept.
            if (currentLoggedTimeSpan.TotalDays > endDay)
            {
                currentLoggedTimeSpan -= TimeSpan.FromDays(currentLoggedTimeSpan.TotalDays);
            }

            return (long)currentLoggedTimeSpan.TotalMilliseconds;
        }

        /// <summary>
        /// Stamps the entry's times, updates the display documents, and, when sync is required,
        /// stores a copy for later replay. The stored GMT offset is used for local dates.
        /// </summary>
        private async Task UpdateTimeEntriesForSyncAndDisplay(TimeClockEntry currentEntryToOperate, TimeClockOperationType operationType, bool isSyncRequired)
        {
            var timeClockData = await GetTimeClockData(true);

            AdjustTimeClockEntryDateTimeDetailsForOffline(operationType, currentEntryToOperate, timeClockData.ActualGMTOffSetMilliSeconds);
            await UpdateLocalTimeClockDayEntries(currentEntryToOperate, operationType, timeClockData.ActualGMTOffSetMilliSeconds);

            // Callers pass isOffline, so online operations never add to the offline entries store.
            if (isSyncRequired)
            {
                await UpdateSavedOfflineTimeClockEntries(currentEntryToOperate);
            }
        }

        /// <summary>
        /// Applies the device's current UTC time to the entry on both online and offline paths;
        /// SwitchTimeEntry and unknown types are left untouched.
        /// </summary>
        private void AdjustTimeClockEntryDateTimeDetailsForOffline(TimeClockOperationType operationType, TimeClockEntry entryToOperate, long actualGMTOffSetMilliSeconds)
        {
            var currentDateTimeUTC = DateTime.UtcNow;

            if (operationType == TimeClockOperationType.ClockOut || operationType == TimeClockOperationType.UpdateTimeEntry)
            {
                // LoggedTime is null when StartTimeUtc is null because of the ?. operator;
                // otherwise it is the elapsed milliseconds up to now.
                entryToOperate.LoggedTime = (currentDateTimeUTC - entryToOperate.StartTimeUtc)?.TotalMilliseconds.ToInt();
                entryToOperate.AreHoursCalculated = true;
                entryToOperate.EndTime = currentDateTimeUTC;
            }
            else if (operationType == TimeClockOperationType.ClockIn)
            {
                entryToOperate.StartTime = currentDateTimeUTC;
                entryToOperate.StartTimeUtc = currentDateTimeUTC;
                // EntryDate is the local moment by the server's offset: with offset -18,000,000 ms
                // (−5 hours), 02:00 UTC gives an EntryDate at 21:00 on the previous day.
                entryToOperate.EntryDate = currentDateTimeUTC.AddMilliseconds(actualGMTOffSetMilliSeconds);
            }
        }

        /// <summary>
        /// Adds or rewrites a queue message and saves the whole queue. Only one unsent ClockIn per
        /// GUID is ever merged, and switches always append.
        /// </summary>
        private async Task<TimeClockOperationType> UpdateTimeClockMessageQueue(TimeClockOperationType operationType, Guid entryGuid, Guid timeEntryToSwitchToGuid)
        {
            var timeClockQueueMessages = await GetSavedTimeClockQueuedMessages();

            // Successful messages are ignored, so an operation on an entry whose ClockIn already
            // synced gets its own new message.
            var entryQueueMessage = timeClockQueueMessages.FirstOrDefault(c => c.EntryGUID == entryGuid && c.Status != QueueMessageStatus.Successful);

            // A pending ClockIn followed by a ClockOut becomes one UpdateTimeEntry message that
            // carries the whole entry at replay time.
            if (entryQueueMessage != null && entryQueueMessage.OperationType == TimeClockOperationType.ClockIn && operationType != TimeClockOperationType.SwitchTimeEntry)
            {
                entryQueueMessage.OperationType = TimeClockOperationType.UpdateTimeEntry;
            }
            else
            {
                // For a switch, EntryGUID is the new entry and TimeEntryGuidToSwitchFrom is the
                // old one; otherwise the latter is Guid.Empty. -1 marks that no server id is known
                // yet.
                entryQueueMessage = new TimeClockQueueMessage
                {
                    OperationType = operationType,
                    EntryGUID = operationType == TimeClockOperationType.SwitchTimeEntry ? timeEntryToSwitchToGuid : entryGuid,
                    Status = QueueMessageStatus.Pending,
                    DateCreated = DateTime.UtcNow,
                    TimeEntryGuidToSwitchFrom = operationType == TimeClockOperationType.SwitchTimeEntry ? entryGuid : Guid.Empty,
                    TimeEntryId = -1
                };

                timeClockQueueMessages.Add(entryQueueMessage);
            }

            await _dataStorageServices.Save(TimeClockRepositoryConstants.TimeClockQueueMessagesDocumentId, "TimeClockQueueMessages", timeClockQueueMessages);

            // Returns the message's type after the change, which callers use for the display
            // update.
            return entryQueueMessage.OperationType;
        }

        /// <summary>
        /// Upserts an entry by GUID in the offline store. An existing entry only takes the
        /// clock-out fields, so its start data stays as first queued.
        /// </summary>
        private async Task UpdateSavedOfflineTimeClockEntries(TimeClockEntry entry)
        {
            var entries = await GetSavedOfflineTimeClockEntries();

            var existingEntry = entries.FirstOrDefault(c => c.EntryGUID == entry.EntryGUID);

            if (existingEntry != null)
            {
                existingEntry.LoggedTime = entry.LoggedTime;
                existingEntry.AreHoursCalculated = entry.AreHoursCalculated;
                existingEntry.EndTime = entry.EndTime;
                existingEntry.Note = entry.Note;
                existingEntry.ClockOutPosition = entry.ClockOutPosition;
                existingEntry.ClockOutGpsAccuracyRadius = entry.ClockOutGpsAccuracyRadius;
            }
            else
            {
                // New entries are stored as the same object the caller holds; later changes to it
                // before saving are included.
                entries.Add(entry);
            }

            await _dataStorageServices.Save(TimeClockRepositoryConstants.OfflineTimeClockEntriesDocumentId, "OfflineTimeClockDayEntries", entries);
            await Task.CompletedTask;
        }

        /// <summary>
        /// Updates the per-day display document for one entry, using local times derived from UTC
        /// plus the GMT offset. Entries that cross local midnight are split into one row per
        /// calendar date.
        /// </summary>
        private async Task UpdateLocalTimeClockDayEntries(TimeClockEntry entry, TimeClockOperationType operationType, long gmtOffSetMilliSeconds)
        {
            // A null stored document is replaced by an empty one so the first clock-in can still
            // be shown.
            var dayEntries = await GetLocalTimeClockDayEntries() ?? new TimeClockDayEntries { EntryDayList = new List<TimeClockDayEntry>() };

            // Works on a clone so the offset-shifted times here do not change the caller's
            // UTC-based entry, which is still stored for sync.
            var entryToDisplay = entry.Clone();

            // Without all three of these the document is saved back unchanged.
            if (entryToDisplay.EntryDate != null && entryToDisplay.StartTime != null && entryToDisplay.StartTimeUtc != null)
            {

                // Gives the display row the server id if a Successful message knows it, so later
                // matches by TimeEntryId work.
                await SetTimeEntryIdForCurrentOfflineEntryToOperate(entryToDisplay);

                // StartTime is rebuilt from UTC on every update, so display rows always show the
                // offset-shifted start.
                entryToDisplay.StartTime = entryToDisplay.StartTimeUtc.Value.AddMilliseconds(gmtOffSetMilliSeconds);

                var dayEntry = dayEntries.EntryDayList.FirstOrDefault(c => c.EntryDate.Date.Equals(entryToDisplay.EntryDate.Value.Date));

                if (operationType == TimeClockOperationType.ClockIn)
                {
                    AddNewTimeClockDayEntry(dayEntries, entryToDisplay);
                }
                else if ((operationType == TimeClockOperationType.ClockOut || operationType == TimeClockOperationType.UpdateTimeEntry) && entryToDisplay.EndTime != null)
                {
                    var actualEndTimeWithGMTOffset = entryToDisplay.EndTime.Value.AddMilliseconds(gmtOffSetMilliSeconds);

                    // Matches the display row by a non-empty GUID or by a real server id, covering
                    // rows from server data that have no GUID. Only the row list of the
                    // EntryDate's day is searched.
                    var existingEntry = dayEntry?.EntryList?.FirstOrDefault(c => (c.EntryGUID == entry.EntryGUID && c.EntryGUID != Guid.Empty) || (c.TimeEntryId != null && c.TimeEntryId != -1 && c.TimeEntryId == entryToDisplay.TimeEntryId));

                    // Uses the original UTC times, before EndTime on the clone is shifted.
                    var isTimeEntryLoggedAcrossDifferentDates = IsTimeEntryClockOutOnDifferentDate(entryToDisplay.StartTimeUtc, entryToDisplay.EndTime, gmtOffSetMilliSeconds);

                    if (!isTimeEntryLoggedAcrossDifferentDates)
                    {
                        entryToDisplay.EndTime = actualEndTimeWithGMTOffset;

                        if (existingEntry != null)
                        {
                            existingEntry.StartTime = entryToDisplay.StartTime;
                            existingEntry.Note = entryToDisplay.Note;
                            existingEntry.ClockOutGpsAccuracyRadius = entryToDisplay.ClockOutGpsAccuracyRadius;
                            existingEntry.ClockOutPosition = entryToDisplay.ClockOutPosition;
                            existingEntry.EndTime = entryToDisplay.EndTime;
                            existingEntry.AreHoursCalculated = true;

                            // Recomputed from the display row's local start and end times, not
                            // copied from the entry.
                            existingEntry.LoggedTime = (existingEntry.EndTime - existingEntry.StartTime).Value.TotalMilliseconds.ToInt();

                            existingEntry.EntryGUID = entryToDisplay.EntryGUID;
                        }
                        else
                        {
                            AddNewTimeClockDayEntry(dayEntries, entryToDisplay);
                        }
                    }
                    else
                    {
                        // The single row is removed before its per-day pieces are added; if no row
                        // matched, Remove does nothing.
                        dayEntry?.EntryList?.Remove(existingEntry);

                        // Splitting uses local start and end, so the pieces follow local calendar
                        // dates.
                        var distinctCalendarDateRanges = SplitRangeIntoDistinctCalendarDateRanges(entryToDisplay.StartTime.Value, actualEndTimeWithGMTOffset);
                        CreateEntriesFromDateRanges(distinctCalendarDateRanges, dayEntries, entryToDisplay, gmtOffSetMilliSeconds);
                    }
                }
            }

            await _dataStorageServices.Save(TimeClockRepositoryConstants.TimeClockEntriesDocumentId, "TimeClockDayEntries", dayEntries);
        }

        /// <summary>
        /// Compares calendar dates of both instants after shifting them by the same offset. Both
        /// arguments must have values, as .Value throws otherwise. Example: offset +7,200,000 ms,
        /// start 21:30 UTC becomes 23:30 local and end 22:30 UTC becomes 00:30 the next day, so
        /// this returns true.
        /// </summary>
        private bool IsTimeEntryClockOutOnDifferentDate(DateTime? startTimeUtc, DateTime? endTimeUtc, long actualGmtOffsetMilliseconds)
        {
            var startTimeWithGMTOffset = startTimeUtc.Value.AddMilliseconds(actualGmtOffsetMilliseconds);
            var endTimeUtcWithGMTOffset = endTimeUtc.Value.AddMilliseconds(actualGmtOffsetMilliseconds);

            var logStartDate = startTimeWithGMTOffset.Date;
            var logEndDate = endTimeUtcWithGMTOffset.Date;

            return logStartDate != logEndDate;
        }

        /// <summary>
        /// Adds the entry at the top of its day's list, or, when the day has no rows, inserts a new
        /// day bucket at the front whose total is the entry's logged time or 0.
        /// </summary>
        private void AddNewTimeClockDayEntry(TimeClockDayEntries allEntries, TimeClockEntry entryToDisplay)
        {
            if (entryToDisplay.EntryDate.HasValue == false) return;

            var dayEntry = allEntries.EntryDayList
                                     .FirstOrDefault(c => c.EntryDate.Date.Equals(entryToDisplay.EntryDate.Value.Date));

            // A null EntryList gives null == false, which is false, so that case goes to the else
            // branch and gets a list created there.
            if (dayEntry == null || dayEntry.EntryList?.Any() == false)
            {
                var dayEntryToAdd = new TimeClockDayEntry
                {
                    EntryDate = entryToDisplay.EntryDate.Value,
                    TimeTotalInMilliseconds = entryToDisplay.LoggedTime ?? 0,
                    EntryList = new List<TimeClockEntry>
                    {
                        entryToDisplay
                    }
                };

                allEntries.EntryDayList.Insert(0, dayEntryToAdd);
            }
            else
            {
                dayEntry.EntryList ??= new List<TimeClockEntry>();

                // Only the list changes here; the day's TimeTotalInMilliseconds is not
                // recalculated.
                dayEntry.EntryList.Insert(0, entryToDisplay);
            }
        }

        /// <summary>
        /// Adds one cloned row per date range, each with hours computed from its own range. The
        /// pieces share the original GUID and server id.
        /// </summary>
        private void CreateEntriesFromDateRanges(List<KeyValuePair<DateTime, DateTime>> dateRanges, TimeClockDayEntries allEntries, TimeClockEntry lastEntry, long actualGmtOffsetMilliseconds)
        {
            foreach (var dateRange in dateRanges)
            {
                var entry = lastEntry.Clone();

                entry.StartTime = dateRange.Key;
                // StartTimeUtc is moved back by the offset so each piece's UTC start matches its
                // local start.
                entry.StartTimeUtc = entry.StartTime.Value.AddMilliseconds(-actualGmtOffsetMilliseconds);
                entry.EntryDate = dateRange.Key.Date;
                entry.EndTime = dateRange.Value;
                entry.LoggedTime = (entry.EndTime - entry.StartTime).Value.TotalMilliseconds.ToInt();
                entry.AreHoursCalculated = true;

                AddNewTimeClockDayEntry(allEntries, entry);
            }

            // Re-sorts day buckets newest first, because new dates may have been inserted at the
            // front out of order.
            allEntries.EntryDayList = allEntries.EntryDayList.OrderByDescending(c => c.EntryDate).ToList();
        }

        /// <summary>
        /// Cuts a local time span at each midnight into start and end pairs, one per calendar date
        /// it touches. If the end is before the start, the result is an empty list.
        /// </summary>
        private List<KeyValuePair<DateTime, DateTime>> SplitRangeIntoDistinctCalendarDateRanges(DateTime startDate, DateTime endDate)
        {
            List<KeyValuePair<DateTime, DateTime>> dateRangeResultList = null;

            KeyValuePair<DateTime, DateTime> resultPair;
            TimeSpan timeDifference;
            DateTime effectiveStartTime = DateTime.MinValue;
            DateTime effectiveEndTime = DateTime.MinValue;
            int numberOfDaysBetweenStartAndEndDates = -1;

            dateRangeResultList = new List<KeyValuePair<DateTime, DateTime>>();

            timeDifference = endDate.Subtract(startDate);

            numberOfDaysBetweenStartAndEndDates = timeDifference.Days;

            if (numberOfDaysBetweenStartAndEndDates >= 0)
            {
                // Days counts whole 24-hour blocks. If the end's time of day is earlier than the
                // start's, the span crosses one more midnight: 22:00 to 01:30 next day is 0 days
                // plus 1, which gives two ranges.
                if (startDate.TimeOfDay.TotalMilliseconds > endDate.TimeOfDay.TotalMilliseconds)
                {
                    numberOfDaysBetweenStartAndEndDates++;
                }

                // The count is inclusive. For 22:00 to 01:30 the ranges are day 1 22:00 to
                // 23:59:59.999, then day 2 00:00 to 01:30.
                for (var counter = 0; counter <= numberOfDaysBetweenStartAndEndDates; counter++)
                {
                    if (counter == 0)
                    {
                        effectiveStartTime = startDate;
                    }
                    else
                    {
                        // Middle and last pieces start at midnight of the start date plus counter
                        // days; the DateTime constructor gives them Unspecified kind.
                        effectiveStartTime = new DateTime(startDate.Year, startDate.Month, startDate.Day, 0, 0, 0);
                        effectiveStartTime = effectiveStartTime.AddDays(counter);
                    }

                    if (counter == numberOfDaysBetweenStartAndEndDates)
                    {
                        effectiveEndTime = endDate;
                    }
                    else
                    {
                        // Pieces before the last end one millisecond before the next midnight, so
                        // the ranges do not overlap.
                        effectiveEndTime = new DateTime(startDate.Year, startDate.Month, startDate.Day, 23, 59, 59, 999);
                        effectiveEndTime = effectiveEndTime.AddDays(counter);
                    }

                    resultPair = new KeyValuePair<DateTime, DateTime>(effectiveStartTime, effectiveEndTime);

                    dateRangeResultList.Add(resultPair);
                }
            }

            return dateRangeResultList;
        }

        /// <summary>
        /// A GUID is assigned only once; null entries and entries that already have one are left
        /// unchanged.
        /// </summary>
        private void SetBaseOfflineEntry(TimeClockEntry entry)
        {
            if (entry != null && entry.EntryGUID == Guid.Empty)
            {
                entry.EntryGUID = Guid.NewGuid();
            }
        }

        /// <summary>
        /// Makes up to three further attempts, 2 seconds apart, and returns the first non-null
        /// result whether or not it has validation errors.
        /// </summary>
        private async Task<OperationResult> RetryMessage(TimeClockEntry entry, TimeClockQueueMessage message, TimeClockEntry timeEntryToSwitchFrom)
        {
            var retries = 0;

            while (retries < 3)
            {
                retries++;
                // Retries is on the stored message, so it accumulates across runs and is reported
                // in the analytics event.
                message.Retries += 1;

                await Task.Delay(2000);
                try
                {
                    var result = await HandleClockOperation(entry, message.OperationType, timeEntryToSwitchFrom);

                    // The item id is copied even when it is -1; the caller then decides Successful
                    // or FailedRetryable from the error list.
                    if (result != null)
                    {
                        message.TimeEntryId = result.ItemId;
                        return result;
                    }
                }
                catch (CustomHttpException exception)
                {
                    _analyticsService.LogException(exception);
                }
            }

            // Null tells ProcessQueueMessages to stop the run.
            return null;
        }

        /// <summary>
        /// Maps a queued operation type to its service call, passing true as the final argument in
        /// each; an unknown type gives null without calling the service.
        /// </summary>
        private async Task<OperationResult> HandleClockOperation(TimeClockEntry currentEntryToProcess, TimeClockOperationType timeClockOperation, TimeClockEntry entryToSwitchFrom = null)
        {
            return timeClockOperation switch
            {
                TimeClockOperationType.ClockIn => await _timeClockService.ClockIn(currentEntryToProcess, true),
                TimeClockOperationType.ClockOut => await _timeClockService.ClockOut(currentEntryToProcess, true),
                TimeClockOperationType.UpdateTimeEntry => await _timeClockService.UpdateTimeClockEntry(currentEntryToProcess, string.Empty, false, true),
                TimeClockOperationType.SwitchTimeEntry => await _timeClockService.SwitchTimeEntry(entryToSwitchFrom, currentEntryToProcess, true),
                _ => null
            };
        }

        /// <summary>
        /// Used as the RetrievalTask of the time clock data document. A result for which IsNull()
        /// is true is turned into an empty string, and the other *Internal methods below do the
        /// same for their own service calls.
        /// </summary>
        private async Task<string> GetTimeClockDataInternal()
        {
            var timeClockData = await _timeClockService.GetTimeClockData();

            return timeClockData.IsNull() ? string.Empty : timeClockData;
        }

        private async Task<string> GetTimeClockDayEntriesInternal(DateTime startDate, DateTime endDate, List<int> employeeIdList)
        {
            var timeClockData = await _timeClockService.GetTimeClockDayEntries(startDate, endDate, employeeIdList);

            return timeClockData.IsNull() ? string.Empty : timeClockData;
        }

        private async Task<string> GetTimeEntryDetailsInternal(int timeEntryId)
        {
            var timeClockData = await _timeClockService.GetTimeClockEntryDetails(timeEntryId);

            return timeClockData.IsNull() ? string.Empty : timeClockData;
        }

        private async Task<string> GetTimeEntryHistoryInternal(int timeEntryId)
        {
            var timeClockData = await _timeClockService.GetTimeEntryChangeHistory(timeEntryId);

            return timeClockData.IsNull() ? string.Empty : timeClockData;
        }

        private async Task<string> GetTimeClockUsersInternal()
        {
            var timeClockData = await _timeClockService.GetActiveTimeClockUsers();

            return timeClockData.IsNull() ? string.Empty : timeClockData;
        }

        /// <summary>
        /// Reads the stored day entries without a RetrievalTask, unlike GetTimeClockDayEntries.
        /// Callers handle a null result.
        /// </summary>
        private async Task<TimeClockDayEntries> GetLocalTimeClockDayEntries()
        {
            var baseDocument = new DocumentBase()
            {
                DocumentId = TimeClockRepositoryConstants.TimeClockEntriesDocumentId,
                DocumentKey = "TimeClockDayEntries"
            };

            // Called before Retrieve with the same id and key that the read below uses.
            _dataStorageServices.InitializeDocument<TimeClockDayEntries>(baseDocument.DocumentId, baseDocument.DocumentKey);

            var result = await _dataStorageServices.Retrieve(baseDocument, true, false);

            return DeserializeRawContent<TimeClockDayEntries>(result.RawContent);
        }

        /// <summary>
        /// Entries queued while offline, keyed by GUID; empty when nothing is stored.
        /// </summary>
        private async Task<List<TimeClockEntry>> GetSavedOfflineTimeClockEntries()
        {
            var offlineEntriesBaseDocument = new DocumentBase
            {
                DocumentId = TimeClockRepositoryConstants.OfflineTimeClockEntriesDocumentId,
                DocumentKey = "OfflineTimeClockDayEntries"
            };

            var offlineTimeClockDayEntries = await RetrieveDeserializedList<TimeClockEntry>(offlineEntriesBaseDocument);

            return offlineTimeClockDayEntries;
        }

        /// <summary>
        /// Public so callers can load the queue once and pass it to IsTimeEntrySynced for many
        /// entries; empty when nothing is stored.
        /// </summary>
        public async Task<List<TimeClockQueueMessage>> GetSavedTimeClockQueuedMessages()
        {
            var timeClockQueueMessagesBaseDocument = new DocumentBase
            {
                DocumentId = TimeClockRepositoryConstants.TimeClockQueueMessagesDocumentId,
                DocumentKey = "TimeClockQueueMessages"
            };

            var timeClockQueueMessages = await RetrieveDeserializedList<TimeClockQueueMessage>(timeClockQueueMessagesBaseDocument);

            return timeClockQueueMessages;
        }
    }
}
