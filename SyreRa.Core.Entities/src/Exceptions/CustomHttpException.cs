/*
 * Exception carrying an error message plus an HTTP status code; the constructor does not set the
 * code, so it stays 0 unless assigned.
 */
using System;
using System.Net;

namespace SyreRa.Core.Entities.Exceptions
{
    public class CustomHttpException : Exception
    {
        public CustomHttpException(string errorMessage) : base(errorMessage)
        {
        }

        public HttpStatusCode StatusCode { get; set; }
    }
}
