/*
 * Result of a server operation: affected item id, validation error flag and codes, logged time
 * totals for week and day, and a GMT offset in milliseconds.
 */
using Newtonsoft.Json;

namespace SyreRa.Core.Entities.Responses
{
    public class OperationResult
    {
        public int ItemId { get; set; }

        public bool ValidationError { get; set; }

        public int[] ValidationErrorList { get; set; }

        public long LoggedTimeForTheWeek { get; set; }

        public long LoggedTimeForTheDay{ get; set; }

        public long ActualGMTOffSetMilliSeconds { get; set; }
    }
}
