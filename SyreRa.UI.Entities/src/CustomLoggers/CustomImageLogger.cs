using FFImageLoading.Helpers;
using System;

namespace SyreRa.UI.Entities.CustomLoggers
{
    /// <summary>
    /// Class used for CustomImageLogging
    /// </summary>
    public class CustomImageLogger : IMiniLogger
    {
        /// <summary>
        /// Writes a debug message of the Third Party Libary FastImageLoader.
        /// </summary>
        /// <param name="message"></param>
        public void Debug(string message)
        {
            // Debug.WriteLine is conditional on the DEBUG symbol. In release builds these calls
            // are compiled out, and the logger writes nothing.
            System.Diagnostics.Debug.WriteLine(message);
        }

        /// <summary>
        /// Captures exception occured in Third Party Libary FastImageLoader
        /// </summary>
        /// <param name="errorMessage"></param>
        public void Error(string errorMessage)
        {
            // Writes the message with no prefix or level, so in the output it looks the same as
            // Debug lines.
            System.Diagnostics.Debug.WriteLine(errorMessage);
        }

        /// <summary>
        /// Captures exception occured in Third Party Libary FastImageLoader
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <param name="ex"></param>
        public void Error(string errorMessage, Exception ex)
        {
            // ex must not be null, because GetType is called on it. The message is written twice:
            // first alone with a "[DebugOutput]" suffix, then again with the exception.
            System.Diagnostics.Debug.WriteLine(errorMessage + "[DebugOutput]");
            // ex.ToString() already starts with the type name, so the type shows twice. Example:
            // "Load failed" with an InvalidOperationException gives "Error:Load failed", then
            // "Exception:System.InvalidOperationException: System.InvalidOperationException: ..."
            // plus the stack trace.
            System.Diagnostics.Debug.WriteLine("Error:" + $"{errorMessage}{Environment.NewLine}Exception:{ex.GetType().FullName}: {ex}{Environment.NewLine}");
        }
    }
}
