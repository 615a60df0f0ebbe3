/*
 * Turns a list of error codes, a prefix and a default code into a single error message string.
 */
using System.Collections.Generic;

namespace SyreRa.Core.Entities.Interfaces.Common
{
    public interface IResourcesHelper
    {
        string GetErrorMessage(List<int> errorCodes, string prefix, int defaultErrorCode);
    }
}
