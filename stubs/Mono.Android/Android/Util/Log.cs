// Stand-in for Android.Util.Log (Mono.Android): the device log (logcat).
using System.Collections.Generic;

namespace Android.Util
{
    /// <summary>
    /// Writes to the device log; the lines are kept in <see cref="Lines"/> as "I/tag: message".
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// Every line logged, oldest first.
        /// </summary>
        public static List<string> Lines { get; } = new List<string>();

        /// <summary>
        /// Logs at info level.
        /// </summary>
        public static int Info(string tag, string msg) => Write("I", tag, msg);

        /// <summary>
        /// Logs at debug level.
        /// </summary>
        public static int Debug(string tag, string msg) => Write("D", tag, msg);

        private static int Write(string level, string tag, string msg)
        {
            string line = level + "/" + tag + ": " + msg;
            lock (Lines)
            {
                Lines.Add(line);
            }

            return line.Length;
        }
    }
}
