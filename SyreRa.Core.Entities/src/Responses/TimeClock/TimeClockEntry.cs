/*
 * A single time clock entry as exchanged in JSON: who logged it, for which project and cost code,
 * start and end times in several forms, GPS positions and accuracies at clock in and out, approval
 * state and a note. Most optional fields are nullable and marked NullValueHandling.Ignore, so null
 * values are left out when writing, and a null in incoming JSON is skipped, keeping the property's
 * initial value.
 */
using Newtonsoft.Json;
using System;

namespace SyreRa.Core.Entities.Responses.TimeClock
{
    public class TimeClockEntry
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string AccountingSystemItemId { get; set; }

        public bool Approved { get; set; }

        public bool AreHoursCalculated { get; set; }

        /// <summary>
        /// Nullable, so a missing accuracy stays null instead of looking like a zero radius.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? ClockInGpsAccuracyRadius { get; set; }

        /// <summary>
        /// Unlike ClockOutPosition, no Ignore setting here, so a null clock-in position is written
        /// as an explicit null.
        /// </summary>
        public Position ClockInPosition { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? ClockOutGpsAccuracyRadius { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Position ClockOutPosition { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? ContractorId { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? ContractorTimeEntryTypeId { get; set; }

        public string ContractorTimeEntryTypeName { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? CostCodeId { get; set; }

        public string CostCodeName { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? EndTime { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? EnteredById { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? EntryDate { get; set; }

        public double JobSiteRadius { get; set; }

        /// <summary>
        /// Starts at 0, and because nulls are skipped on read, a JSON null for LoggedTime leaves it
        /// at 0; only assigning null in code makes it null, which then drops it from output.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? LoggedTime { get; set; } = 0;

        /// <summary>
        /// Note and both user name fields start empty rather than null.
        /// </summary>
        public string Note { get; set; } = string.Empty;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? ProjectId { get; set; }

        public string ProjectName { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Position ProjectPosition { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? StartTime { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? StartTimeUtc { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? TimeEntryId { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? UpdatedById { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? UpdatedDate { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? UserId { get; set; }

        public string UserFirstName { get; set; } = string.Empty;

        public string UserLastName { get; set; } = string.Empty;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? UserLocalStartTime { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? UserLocalEndTime { get; set; }

        /// <summary>
        /// Not nullable, so it is always written, even when never assigned.
        /// </summary>
        public Guid EntryGUID { get; set; }
    }
}
