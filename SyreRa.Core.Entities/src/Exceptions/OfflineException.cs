/*
 * Exception that carries only a message, with no state beyond the base Exception.
 */
using System;

namespace SyreRa.Core.Entities.Exceptions
{
    public class OfflineException : Exception
    {
        public OfflineException(string errorMessage) : base(errorMessage)
        {
        }
    }
}
