using System;
namespace SyreRa.Core.Entities.Constants
{
    /// <summary>
    /// Application-wide constants.
    /// </summary>
    public static class GlobalAppConstants
    {
		/// <summary>
		/// The sentinel value -1 means no id has been assigned.
		/// </summary>
		public const int DefaultNoIdValue = -1;
		public const string TimeClockQueueMessageServiceFinishedProcessing = "TimeClockQueueMessageServiceFinishedProcessing";
		/// <summary>
		/// This is the lowest date the SQL Server datetime type accepts.
		/// </summary>
		public static readonly DateTime MinDateValue = new DateTime(1753, 1, 1);
		/// <summary>
		/// The date pattern used when the user has none: 5 Mar 2024 formats as "Tue, Mar 05, 2024".
		/// </summary>
		public const string DefaultDateFormat = "ddd, MMM dd, yyyy";
    }
}
