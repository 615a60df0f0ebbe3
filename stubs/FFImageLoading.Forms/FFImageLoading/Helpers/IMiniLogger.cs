// Stand-in for FFImageLoading.Helpers.IMiniLogger (the logger the image service writes to).
using System;

namespace FFImageLoading.Helpers
{
    /// <summary>
    /// Receives the image service's debug lines and errors.
    /// </summary>
    public interface IMiniLogger
    {
        /// <summary>
        /// Writes a debug line.
        /// </summary>
        void Debug(string message);

        /// <summary>
        /// Writes an error.
        /// </summary>
        void Error(string errorMessage);

        /// <summary>
        /// Writes an error with the exception that caused it.
        /// </summary>
        void Error(string errorMessage, Exception ex);
    }
}
