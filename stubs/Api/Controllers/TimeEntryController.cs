// Stand-in for the back-end server's TimeEntry controller: the GPS time clock (clock in, out and
// switch), time entries by day, their edits and change history.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Requests;
using SyreRa.Core.Entities.Requests.TimeClock;
using SyreRa.Core.Entities.Responses;
using SyreRa.Core.Entities.Responses.TimeClock;

namespace SyreRa.Api.Controllers
{
    /// <summary>
    /// Routes of TimeEntry/. Entries are kept in "timeEntries" (TimeClockEntry), changes in
    /// "timeEntryHistory" (EntryChangeHistory); the activities and entry types are the
    /// contractor's "TimeClockActivities" and "TimeEntryTypes" (MappedType).
    /// </summary>
    public static class TimeEntryController
    {
        const string T = "TimeEntry/";

        /// <summary>
        /// Maps the controller's routes.
        /// </summary>
        public static void Map(WebApplication app)
        {
            app.Post<TimeClockEntryRequest>(T + "ClockIn", (r, c) =>
            {
                OperationResult result = Totals(c, ClockIn(c, r.CurrentEntry, r.DidUpdateEntryOffline, out bool ok));
                return ok ? result : Open(c, c.UserId) != null ? Replies.Failed(ValidationSupport.TIMESHEETS_USER_ALREADY_CLOCKED_IN) : Replies.Failed();
            });

            app.Post<TimeClockEntryRequest>(T + "ClockOut", (r, c) =>
            {
                JObject entry = ClockOut(c, r.CurrentEntry, r.DidUpdateEntryOffline);
                if (entry == null) return new ClockOutOperationResult { ValidationError = true, ValidationErrorList = Open(c, c.UserId) == null ? new[] { ValidationSupport.TIMESHEETS_USER_NOT_CLOCKED_IN } : new int[0] };
                OperationResult totals = Totals(c, Store.Int(entry, "TimeEntryId"));
                return new ClockOutOperationResult
                {
                    ItemId = totals.ItemId, ValidationErrorList = totals.ValidationErrorList, LoggedTimeForTheDay = totals.LoggedTimeForTheDay,
                    LoggedTimeForTheWeek = totals.LoggedTimeForTheWeek, ActualGMTOffSetMilliSeconds = totals.ActualGMTOffSetMilliSeconds,
                    WillClockOutResultInMultipleEntries = ((DateTime?)entry["StartTime"])?.Date != ((DateTime?)entry["EndTime"])?.Date
                };
            });

            app.Post<SwitchTimeEntryRequest>(T + "SwitchTimeEntry", (r, c) =>
            {
                JObject ended = ClockOut(c, r.TimeEntryToClockOut, r.DidSwitchEntryOffline);
                if (ended == null) return new SwitchTimeEntryResponse { ValidationError = true, ValidationErrorList = new int[0] };
                int id = ClockIn(c, r.TimeEntryToSwitch, r.DidSwitchEntryOffline, out bool ok);
                if (!ok) return new SwitchTimeEntryResponse { ValidationError = true, ValidationErrorList = new int[0] };
                OperationResult totals = Totals(c, id);
                return new SwitchTimeEntryResponse
                {
                    ItemId = id, ValidationErrorList = totals.ValidationErrorList, LoggedTimeForTheDay = totals.LoggedTimeForTheDay,
                    LoggedTimeForTheWeek = totals.LoggedTimeForTheWeek, ActualGMTOffSetMilliSeconds = totals.ActualGMTOffSetMilliSeconds,
                    WillCreateMultipleTimeEntries = ((DateTime?)ended["StartTime"])?.Date != ((DateTime?)ended["EndTime"])?.Date
                };
            });

            app.Post<BaseRequest>(T + "GetActiveTimeClockUsers", (r, c) =>
                c.Users(u => ((bool?)u["IsActive"] ?? true) && (bool?)u["UsesTimeClock"] != false && Caller.TypeOf(u) is UserType.Contractor or UserType.Admin
                        && (c.Permissions.CanManageTimeClock || Store.Int(u, "UserOId") == c.UserId))
                    .Select((u, i) => new TimeClockUser
                    {
                        ItemId = Store.Int(u, "UserOId"), ItemText = Caller.NameOf(u), DisplayOrder = i, IsDefault = Store.Int(u, "UserOId") == c.UserId,
                        GMTOffset = Store.Int(u, "GMTOffset"), ObservesDST = (bool?)u["ObservesDST"] ?? false
                    }).ToList());

            app.Post<BaseRequest>(T + "GetTimeClockData", (r, c) =>
            {
                OperationResult totals = Totals(c, 0);
                return new TimeClockData
                {
                    Activities = (c.Contractor["TimeClockActivities"] as JArray)?.ToObject<List<MappedType>>() ?? new List<MappedType>(),
                    EntryTypes = (c.Contractor["TimeEntryTypes"] as JArray)?.ToObject<List<MappedType>>() ?? new List<MappedType>(),
                    CurrentEntry = Reply(c, Open(c, c.UserId)),
                    Projects = c.Projects().Where(p => ProjectsController.Status(p) != ProjectStatus.Archived).Select(p => ProjectsController.BasicInfo(c, p)).ToList(),
                    LoggedTimeForTheDay = totals.LoggedTimeForTheDay,
                    LoggedTimeForTheWeek = totals.LoggedTimeForTheWeek,
                    ActualGMTOffSetMilliSeconds = totals.ActualGMTOffSetMilliSeconds
                };
            });

            app.Post<TimeClockEntryHistoryRequest>(T + "GetTimeClockEntryDetails", (r, c) => Reply(c, Entry(c, r.TimeEntryId)));

            app.Post<TimeClockEntryHistoryRequest>(T + "GetTimeEntryChangeHistory", (r, c) =>
            {
                JObject entry = Entry(c, r.TimeEntryId);
                return new EntryHistoryList
                {
                    IsManualEntry = (bool?)entry["IsManualEntry"] ?? false,
                    HistoryList = c.Store.Where("timeEntryHistory", h => Store.Int(h, "TimeEntryId") == r.TimeEntryId).Select(h => h.ToObject<EntryChangeHistory>())
                        .OrderByDescending(h => h.ChangeDate).ToList()
                };
            });

            app.Post<TimeClockDayEntriesRequest>(T + "GetTimeEntries", (r, c) =>
            {
                // The app asks with an empty list: a time-clock manager then gets every team member's entries.
                List<int> employees = r.EmployeeIdList != null && r.EmployeeIdList.Any() ? r.EmployeeIdList
                    : c.Permissions.CanManageTimeClock ? c.Users(u => true).Select(u => Store.Int(u, "UserOId")).ToList() : new List<int> { c.UserId };
                if (!c.Permissions.CanManageTimeClock && employees.Any(e => e != c.UserId)) throw new ApiException(403);
                List<TimeClockEntry> entries = c.Store.Where("timeEntries", e => employees.Contains(Store.Int(e, "UserId")) && c.Users(u => Store.Int(u, "UserOId") == Store.Int(e, "UserId")).Any())
                    .Where(e => Day(e) >= r.StartDate.Date && Day(e) <= r.EndDate.Date).OrderBy(e => (DateTime?)e["StartTime"] ?? Day(e))
                    .Select(e => Reply(c, e)).ToList();
                return new TimeClockDayEntries
                {
                    EntryDayList = entries.GroupBy(e => (e.EntryDate ?? e.StartTime ?? DateTime.Today).Date).OrderByDescending(g => g.Key).Select(g => new TimeClockDayEntry
                    {
                        EntryDate = g.Key,
                        EntryList = g.ToList(),
                        TimeTotalInMilliseconds = g.Sum(e => (long)(e.LoggedTime ?? 0))
                    }).ToList()
                };
            });

            app.Post<UdpateTimeClockEntryRequest>(T + "UpdateTimeClockEntry", (r, c) =>
            {
                TimeClockEntry entry = r.CurrentEntry;
                if (entry == null) return Replies.Failed();
                if (r.DidUpdateTimeEntryOffline && entry.StartTimeUtc.HasValue)
                {
                    // A clock-in and clock-out made offline come with their UTC times.
                    entry.StartTime = entry.StartTimeUtc.Value.AddHours(Offset(c, c.UserId));
                    entry.EndTime = entry.EndTime?.AddHours(Offset(c, c.UserId));
                }

                JObject stored = entry.TimeEntryId > 0 ? Entry(c, entry.TimeEntryId.Value) : null;
                int userId = entry.UserId ?? Store.Int(stored, "UserId");
                if (userId == 0) userId = c.UserId;
                if (userId != c.UserId && !c.Permissions.CanManageTimeClock) return Replies.Failed();
                if (entry.StartTime.HasValue && entry.EndTime.HasValue && entry.EndTime < entry.StartTime) return Replies.Failed();
                if (!entry.StartTime.HasValue && (entry.LoggedTime ?? 0) <= 0) return Replies.Failed();
                if (entry.ProjectId > 0) entry.ProjectName = (string)c.Project(entry.ProjectId.Value)["Name"];

                List<JObject> overlapping = c.Store.Where("timeEntries", e => Store.Int(e, "UserId") == userId && Store.Int(e, "TimeEntryId") != (entry.TimeEntryId ?? 0)
                    && entry.StartTime.HasValue && (entry.EndTime.HasValue || (entry.LoggedTime ?? 0) <= 0) && (DateTime?)e["StartTime"] is DateTime start
                    && start < (entry.EndTime ?? DateTime.MaxValue) && ((DateTime?)e["EndTime"] ?? DateTime.MaxValue) > entry.StartTime.Value);
                if (overlapping.Any() && !r.AdjustOverlappingEntry) return Replies.Failed();
                foreach (JObject other in overlapping)
                {
                    // The other entry is cut back to end where this one starts.
                    other["EndTime"] = entry.StartTime.Value;
                    other["LoggedTime"] = (int)LoggedMilliseconds(other);
                }

                // An entry of total hours alone is kept from the start of its day for those hours,
                // its hours not calculated from clock times.
                if (entry.StartTime.HasValue && !entry.EndTime.HasValue && (entry.LoggedTime ?? 0) > 0) entry.EndTime = entry.StartTime.Value.AddMilliseconds(entry.LoggedTime.Value);
                List<string> changes = Changes(stored, entry);
                entry.UserId = userId;
                entry.ContractorId = c.ContractorId;
                entry.EntryDate = (entry.EntryDate ?? entry.StartTime ?? DateTime.Today).Date;
                entry.UpdatedById = c.UserId;
                entry.UpdatedDate = DateTime.Now;
                if (stored == null) entry.EnteredById = c.UserId;
                JObject user = c.Store.Find("users", "UserOId", userId);
                entry.UserFirstName = (string)user?["FirstName"] ?? string.Empty;
                entry.UserLastName = (string)user?["LastName"] ?? string.Empty;
                JObject saved = c.Store.Save("timeEntries", "TimeEntryId", entry, stored == null && !r.DidUpdateTimeEntryOffline ? new { IsManualEntry = true } : null);
                if (entry.StartTime.HasValue && entry.EndTime.HasValue) saved["LoggedTime"] = (int)LoggedMilliseconds(saved);
                int id = Store.Int(saved, "TimeEntryId");
                c.Store.Items("timeEntryHistory").Add(JObject.FromObject(new EntryChangeHistory
                {
                    TimeEntryId = id, ChangeDate = DateTime.Now, ChangeMadeByUserDisplayName = c.DisplayName,
                    ReasonForChange = r.ReasonForChange, ChangeList = stored == null ? new List<string> { "Entry added" } : changes
                }));
                return Totals(c, id);
            });
        }

        #region Helpers

        /// <summary>
        /// The milliseconds an entry covers: end minus start (0 while it is open), else its logged
        /// time.
        /// </summary>
        public static long LoggedMilliseconds(JObject entry)
        {
            DateTime? start = (DateTime?)entry["StartTime"], end = (DateTime?)entry["EndTime"];
            if (start.HasValue) return end.HasValue ? (long)(end.Value - start.Value).TotalMilliseconds : 0;
            return Store.Int(entry, "LoggedTime");
        }

        /// <summary>
        /// The user's offset from GMT in hours; entries keep the user's local times.
        /// </summary>
        static int Offset(Caller c, int userId) => Store.Int(c.Store.Find("users", "UserOId", userId), "GMTOffset");

        /// <summary>
        /// An entry as it is sent: with its start in UTC, its clock times, its logged time (0 while
        /// open), its entry type's and activity's names and its project's position and job-site radius.
        /// </summary>
        static TimeClockEntry Reply(Caller c, JObject stored)
        {
            if (stored == null) return null;
            TimeClockEntry entry = stored.ToObject<TimeClockEntry>();
            entry.StartTimeUtc = entry.StartTime?.AddHours(-Offset(c, Store.Int(stored, "UserId")));
            entry.UserLocalStartTime = entry.StartTime;
            entry.UserLocalEndTime = entry.EndTime;
            entry.LoggedTime = (int)LoggedMilliseconds(stored);
            entry.ContractorTimeEntryTypeName = (c.Contractor["TimeEntryTypes"] as JArray)?.FirstOrDefault(t => (int?)t["Id"] == entry.ContractorTimeEntryTypeId)?["Description"]?.ToString()
                ?? entry.ContractorTimeEntryTypeName;
            entry.CostCodeName = (c.Contractor["TimeClockActivities"] as JArray)?.FirstOrDefault(t => (int?)t["Id"] == entry.CostCodeId)?["Description"]?.ToString()
                ?? entry.CostCodeName;
            JObject project = entry.ProjectId > 0 ? c.Store.Find("projects", "ProjectId", entry.ProjectId.Value) : null;
            if (entry.ProjectPosition == null && project?["Latitude"] != null) entry.ProjectPosition = new Position((double)project["Latitude"], (double)project["Longitude"]);
            if (entry.JobSiteRadius == 0) entry.JobSiteRadius = (double?)project?["JobSiteRadius"] ?? (double?)c.Contractor["JobSiteRadius"] ?? 0;
            return entry;
        }

        static DateTime Day(JObject entry) => ((DateTime?)entry["EntryDate"] ?? (DateTime?)entry["StartTime"] ?? DateTime.MinValue).Date;

        static JObject Open(Caller c, int userId) =>
            c.Store.Where("timeEntries", e => Store.Int(e, "UserId") == userId && e["StartTime"]?.Type == JTokenType.Date && (e["EndTime"] == null || e["EndTime"].Type == JTokenType.Null)).LastOrDefault();

        static JObject Entry(Caller c, int timeEntryId)
        {
            JObject entry = c.Store.Find("timeEntries", "TimeEntryId", timeEntryId) ?? throw new ApiException(404);
            if (Store.Int(entry, "UserId") != c.UserId && !c.Permissions.CanManageTimeClock) throw new ApiException(404);
            return entry;
        }

        /// <summary>
        /// Starts a new entry for the caller, now or, for one made offline, at its UTC start; an
        /// entry already stored with the same guid (an offline clock-in sent again) is answered
        /// with its id.
        /// </summary>
        static int ClockIn(Caller c, TimeClockEntry entry, bool offline, out bool ok)
        {
            ok = false;
            if (entry == null) return 0;
            JObject known = entry.EntryGUID != Guid.Empty ? c.Store.Where("timeEntries", e => (Guid?)e["EntryGUID"] == entry.EntryGUID).FirstOrDefault() : null;
            ok = true;
            if (known != null) return Store.Int(known, "TimeEntryId");
            if (Open(c, c.UserId) != null || (entry.ProjectId > 0 && !c.CanSee(c.Store.Find("projects", "ProjectId", entry.ProjectId.Value)))) { ok = false; return 0; }
            entry.TimeEntryId = 0;
            entry.UserId = c.UserId;
            entry.ContractorId = c.ContractorId;
            entry.StartTime = (offline && entry.StartTimeUtc.HasValue ? entry.StartTimeUtc.Value : DateTime.UtcNow).AddHours(Offset(c, c.UserId));
            entry.EndTime = null;
            entry.EntryDate = entry.StartTime.Value.Date;
            entry.EnteredById = c.UserId;
            entry.ProjectName = entry.ProjectId > 0 ? (string)c.Store.Find("projects", "ProjectId", entry.ProjectId.Value)["Name"] : entry.ProjectName;
            entry.UserFirstName = (string)c.User["FirstName"] ?? string.Empty;
            entry.UserLastName = (string)c.User["LastName"] ?? string.Empty;
            return Store.Int(c.Store.Save("timeEntries", "TimeEntryId", entry), "TimeEntryId");
        }

        /// <summary>
        /// Ends the caller's open entry (or the one named), now or, for one made offline, at its
        /// UTC end; null when there is none or the end is before the start.
        /// </summary>
        static JObject ClockOut(Caller c, TimeClockEntry entry, bool offline)
        {
            JObject open = entry?.TimeEntryId > 0 ? c.Store.Find("timeEntries", "TimeEntryId", entry.TimeEntryId.Value) : Open(c, c.UserId);
            if (open == null || (Store.Int(open, "UserId") != c.UserId && !c.Permissions.CanManageTimeClock) || (open["EndTime"] != null && open["EndTime"].Type != JTokenType.Null)) return null;
            DateTime end = (offline ? entry?.EndTime ?? DateTime.UtcNow : DateTime.UtcNow).AddHours(Offset(c, c.UserId));
            if (end < ((DateTime?)open["StartTime"] ?? DateTime.MinValue)) return null;
            open["EndTime"] = end;
            if (entry != null)
            {
                if (!string.IsNullOrEmpty(entry.Note)) open["Note"] = entry.Note;
                if (entry.ClockOutPosition != null) open["ClockOutPosition"] = JObject.FromObject(entry.ClockOutPosition);
                if (entry.CostCodeId.HasValue) { open["CostCodeId"] = entry.CostCodeId; open["CostCodeName"] = entry.CostCodeName; }
            }

            open["LoggedTime"] = (int)LoggedMilliseconds(open);
            open["AreHoursCalculated"] = true;
            return open;
        }

        /// <summary>
        /// A result for the entry with the caller's logged time today and this week (from Monday)
        /// and the caller's offset from GMT.
        /// </summary>
        static OperationResult Totals(Caller c, int itemId)
        {
            DateTime today = DateTime.Today, monday = today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
            List<JObject> mine = c.Store.Where("timeEntries", e => Store.Int(e, "UserId") == c.UserId);
            OperationResult result = Replies.Ok(itemId);
            result.LoggedTimeForTheDay = mine.Where(e => Day(e) == today).Sum(LoggedMilliseconds);
            result.LoggedTimeForTheWeek = mine.Where(e => Day(e) >= monday && Day(e) <= today).Sum(LoggedMilliseconds);
            result.ActualGMTOffSetMilliSeconds = Store.Int(c.User, "GMTOffset") * 3600000L;
            return result;
        }

        static List<string> Changes(JObject stored, TimeClockEntry entry)
        {
            var changes = new List<string>();
            if (stored == null) return changes;
            void Compare(string name, object before, object after)
            {
                if (!Equals(before?.ToString(), after?.ToString())) changes.Add($"{name} changed from {before ?? "-"} to {after ?? "-"}");
            }

            Compare("Start time", (DateTime?)stored["StartTime"], entry.StartTime);
            Compare("End time", (DateTime?)stored["EndTime"], entry.EndTime);
            Compare("Project", (string)stored["ProjectName"], entry.ProjectName);
            Compare("Cost code", (string)stored["CostCodeName"], entry.CostCodeName);
            Compare("Entry type", (string)stored["ContractorTimeEntryTypeName"], entry.ContractorTimeEntryTypeName);
            Compare("Note", (string)stored["Note"], entry.Note);
            return changes;
        }

        #endregion
    }
}
