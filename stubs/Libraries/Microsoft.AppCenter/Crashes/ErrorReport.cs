// Stand-in for Microsoft.AppCenter.Crashes.ErrorReport (the report of a crash in the last session).
using System;

namespace Microsoft.AppCenter.Crashes
{
    /// <summary>
    /// What was recorded about a crash: when it happened, on which device, and its stack trace.
    /// </summary>
    public class ErrorReport
    {
        /// <summary>
        /// When the error happened.
        /// </summary>
        public DateTimeOffset AppErrorTime { get; set; }

        /// <summary>
        /// The device the error happened on.
        /// </summary>
        public Device Device { get; set; }

        /// <summary>
        /// Stack trace of the crash.
        /// </summary>
        public string StackTrace { get; set; }
    }
}
