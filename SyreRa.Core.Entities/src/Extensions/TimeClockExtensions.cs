/*
 * Gives time clock entries a Clone extension that builds a new TimeClockEntry by reading each
 * listed property from the source and assigning it to the matching property of the new object. The
 * only work is this one-to-one copying, with no conversion, validation or defaults applied along
 * the way. Callers can then change top-level properties on the copy without changing the source.
 */
using SyreRa.Core.Entities.Responses.TimeClock;

namespace SyreRa.Core.Entities.Extensions
{
    /// <summary>
    /// Holds only the Clone extension, so it needs no shared state or setup before use.
    /// </summary>
    public static class TimeClockExtensions
    {
        /// <summary>
        /// Copies each property into a new entry. Reference-typed values are assigned as-is, so
        /// they are shared rather than copied. A property added to TimeClockEntry must be added
        /// here too, or the copy leaves it at its default.
        /// </summary>
        public static TimeClockEntry Clone(this TimeClockEntry entry)
        {
            // Extension methods can be called on a null reference, so a null entry gets this far
            // and then throws NullReferenceException on the first property read. Each assignment
            // reads only from the source, so their order does not matter.
            return new TimeClockEntry
            {
                AccountingSystemItemId = entry.AccountingSystemItemId,
                Approved = entry.Approved,
                AreHoursCalculated = entry.AreHoursCalculated,
                ClockInGpsAccuracyRadius = entry.ClockInGpsAccuracyRadius,
                ClockInPosition = entry.ClockInPosition,
                ClockOutGpsAccuracyRadius = entry.ClockOutGpsAccuracyRadius,
                ClockOutPosition = entry.ClockOutPosition,
                ContractorId = entry.ContractorId,
                ContractorTimeEntryTypeId = entry.ContractorTimeEntryTypeId,
                ContractorTimeEntryTypeName = entry.ContractorTimeEntryTypeName,
                CostCodeId = entry.CostCodeId,
                CostCodeName = entry.CostCodeName,
                EndTime = entry.EndTime,
                EnteredById = entry.EnteredById,
                EntryDate = entry.EntryDate,
                JobSiteRadius = entry.JobSiteRadius,
                LoggedTime = entry.LoggedTime,
                Note = entry.Note,
                ProjectId = entry.ProjectId,
                ProjectName = entry.ProjectName,
                ProjectPosition = entry.ProjectPosition,
                StartTime = entry.StartTime,
                StartTimeUtc = entry.StartTimeUtc,
                TimeEntryId = entry.TimeEntryId,
                UpdatedById = entry.UpdatedById,
                UpdatedDate = entry.UpdatedDate,
                UserFirstName = entry.UserFirstName,
                UserId = entry.UserId,
                UserLastName = entry.UserLastName,
                UserLocalStartTime = entry.UserLocalStartTime,
                UserLocalEndTime = entry.UserLocalEndTime,
                EntryGUID = entry.EntryGUID
            };
        }
    }
}
