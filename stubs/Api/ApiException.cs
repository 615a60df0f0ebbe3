// Stand-in for the back-end server: ends a request with an HTTP status code.
using System;

namespace SyreRa.Api
{
    /// <summary>
    /// Thrown by a handler to answer with a status code instead of a body (401, 403, 404 …).
    /// </summary>
    public class ApiException : Exception
    {
        /// <summary>
        /// Creates the exception for the given status code.
        /// </summary>
        public ApiException(int statusCode) : base($"HTTP {statusCode}")
        {
            StatusCode = statusCode;
        }

        /// <summary>The status code to answer with.</summary>
        public int StatusCode { get; }
    }
}
