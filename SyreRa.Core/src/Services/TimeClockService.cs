/*
 * Wraps the server's TimeEntry endpoints for clocking in and out, switching between entries,
 * editing an entry and reading time-clock data. Every call builds its request with GetBaseRequest
 * and sends it to "TimeEntry/<action>". ClockIn, ClockOut and SwitchTimeEntry use the max-timeout
 * send, while UpdateTimeClockEntry uses the plain send. The read methods return the helper's
 * string result, and only GetTimeEntryChangeHistory catches any exceptions.
 */
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Http;
using SyreRa.Core.Entities.Requests;
using SyreRa.Core.Entities.Requests.TimeClock;
using SyreRa.Core.Entities.Responses;
using SyreRa.Core.Entities.Responses.TimeClock;
using SyreRa.Core.Entities.Interfaces.Services;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace SyreRa.Core.Services
{
    public class TimeClockService : ServiceBase, ITimeClockService
    {
        #region TimeClockService Private Fields

        private readonly IAnalyticsService _analyticsService;
        private readonly IHttpHelper _httpHelper;

        #endregion

        #region TimeClockService Constructor (Dependency Injection)

        public TimeClockService(IAnalyticsService analyticsService, IHttpHelper httpHelper)
        {
            _analyticsService = analyticsService;
            _httpHelper = httpHelper;
        }

        #endregion

        protected override string ControllerName => "TimeEntry";

        #region Implementations

        public async Task<OperationResult> ClockIn(TimeClockEntry entry, bool isClockedInOffline = false)
        {
            var request = _httpHelper.GetBaseRequest<TimeClockEntryRequest>();
            request.CurrentEntry = entry;
            request.DidUpdateEntryOffline = isClockedInOffline;

            var result = await _httpHelper.SendRequestWithMaxTimeOut<OperationResult, TimeClockEntryRequest>(request, ControllerName + "/ClockIn", true);
            return result;
        }

        public async Task<ClockOutOperationResult> ClockOut(TimeClockEntry entry, bool isClockedOutOffline = false)
        {
            // ClockIn and ClockOut share the same TimeClockEntryRequest shape; only the action
            // name and the response type differ.
            var request = _httpHelper.GetBaseRequest<TimeClockEntryRequest>();
            request.CurrentEntry = entry;
            request.DidUpdateEntryOffline = isClockedOutOffline;

            var result = await _httpHelper.SendRequestWithMaxTimeOut<ClockOutOperationResult, TimeClockEntryRequest>
            (request, ControllerName + "/ClockOut", true);
            return result;
        }

        public async Task<string> GetActiveTimeClockUsers()
        {
            // A BaseRequest with no added fields; GetTimeClockData below does the same against
            // another action.
            var request = _httpHelper.GetBaseRequest<BaseRequest>();

            var result = await _httpHelper.SendRequest<BaseRequest>(request, ControllerName + "/GetActiveTimeClockUsers", true);
            return result;
        }

        public async Task<string> GetTimeClockData()
        {
            var request = _httpHelper.GetBaseRequest<BaseRequest>();

            var result = await _httpHelper.SendRequest<BaseRequest>(request, ControllerName + "/GetTimeClockData", true);
            return result;
        }

        /// <summary>
        /// Dates and ids are sent as given; nothing here checks that startDate precedes endDate or
        /// that the list is non-null.
        /// </summary>
        public async Task<string> GetTimeClockDayEntries(DateTime startDate, DateTime endDate, List<int> employeeIdList)
        {
            var request = _httpHelper.GetBaseRequest<TimeClockDayEntriesRequest>();
            request.StartDate = startDate;
            request.EndDate = endDate;
            request.EmployeeIdList = employeeIdList;

            var result = await _httpHelper.SendRequest<TimeClockDayEntriesRequest>(request, ControllerName + "/GetTimeEntries", true);
            return result;
        }

        public async Task<string> GetTimeClockEntryDetails(int timeEntryId)
        {
            var request = _httpHelper.GetBaseRequest<TimeClockEntryHistoryRequest>();
            request.TimeEntryId = timeEntryId;

            var result = await _httpHelper.SendRequest<TimeClockEntryHistoryRequest>(request, ControllerName + "/GetTimeClockEntryDetails", true);
            return result;
        }

        /// <summary>
        /// Shares TimeClockEntryHistoryRequest with GetTimeClockEntryDetails; only the action name
        /// differs.
        /// </summary>
        public async Task<string> GetTimeEntryChangeHistory(int entryId)
        {
            try
            {
                var request = _httpHelper.GetBaseRequest<TimeClockEntryHistoryRequest>();
                request.TimeEntryId = entryId;

                var result = await _httpHelper.SendRequest<TimeClockEntryHistoryRequest>(request, ControllerName + "/GetTimeEntryChangeHistory", true);
                return result;
            }
            catch (Exception ex) when (ex.Message.Contains("InternalServerError"))
            {
                // Only exceptions whose message contains "InternalServerError" are caught and
                // logged; any other exception propagates to the caller.
                _analyticsService.LogException(ex);
            }

            // Reached only after a caught error. The default for string is null, unlike
            // VersionService, which returns an empty string.
            return default;
        }

        public async Task<SwitchTimeEntryResponse> SwitchTimeEntry(TimeClockEntry entryToClockOut, TimeClockEntry entryToSwitch, bool didUpdateOffline)
        {
            var request = _httpHelper.GetBaseRequest<SwitchTimeEntryRequest>();
            request.TimeEntryToClockOut = entryToClockOut;
            request.TimeEntryToSwitch = entryToSwitch;
            // One request carries both entries: the one being clocked out and the one to switch
            // to.
            request.DidSwitchEntryOffline = didUpdateOffline;

            var result = await _httpHelper.SendRequestWithMaxTimeOut<SwitchTimeEntryResponse, SwitchTimeEntryRequest>
            (request, ControllerName + "/SwitchTimeEntry", true);
            return result;
        }

        public async Task<OperationResult> UpdateTimeClockEntry(TimeClockEntry entry, string reasonForChange, bool shouldAdjustOtherEntries, bool didUpdateOffline = false)
        {
            // shouldAdjustOtherEntries is sent as AdjustOverlappingEntry, and reasonForChange is
            // sent as given, with no blank check.
            var request = _httpHelper.GetBaseRequest<UdpateTimeClockEntryRequest>();
            request.CurrentEntry = entry;
            request.ReasonForChange = reasonForChange;
            request.AdjustOverlappingEntry = shouldAdjustOtherEntries;
            request.DidUpdateTimeEntryOffline = didUpdateOffline;

            // Uses the plain SendRequest, not the max-timeout variant used by the clock-in,
            // clock-out and switch calls.
            var result = await _httpHelper.SendRequest<OperationResult, UdpateTimeClockEntryRequest>(request, ControllerName + "/UpdateTimeClockEntry", true);
            return result;
        }

        #endregion
    }
}
