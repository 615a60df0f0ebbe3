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
    }
}
