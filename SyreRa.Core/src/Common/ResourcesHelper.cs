/*
 * Builds a user-facing error message from numeric error codes by looking each one up as a
 * culture-specific resource under a prefix. Codes with a resource become one line each, codes
 * without one are counted and summarized in a closing sentence, and a lone unresolved code falls
 * back to the default code's resource instead.
 */
namespace SyreRa.Core.Common
{
    using SyreRa.Core.Entities.Extensions;
    using SyreRa.Core.Entities.Interfaces.Common;
    using SyreRa.Core.Entities.Interfaces.Platform;
    using SyreRa.Core.Entities.Resources;
    using System.Collections.Generic;
    using System.Globalization;

    public class ResourcesHelper : IResourcesHelper
    {
        private readonly IDevice _device;

        public ResourcesHelper(IDevice device)
        {
            _device = device;
        }

        /// <summary>
        /// Gets the error message.
        /// </summary>
        /// <param name="errorCodes">The error codes.</param>
        /// <param name="prefix">The prefix.</param>
        /// <param name="defaultErrorCode">The default error code.</param>
        /// <returns>Error Message</returns>
        public string GetErrorMessage(List<int> errorCodes, string prefix, int defaultErrorCode)
        {
            var totalErrorMessage = string.Empty;
            var numberOfUnspecifiedErrors = 0;
            var defaultErrorCodePrefix = $"{prefix}{defaultErrorCode}";

            foreach (var errorCode in errorCodes)
            {
                var errorMessage = GetResourceValue($"{prefix}{errorCode}");

                // Only when the list holds exactly one code does a missing message yield the
                // default text; e.g. codes [7] with no "prefix7" resource return the
                // "prefix{defaultErrorCode}" value.
                if (errorMessage.IsBlank() && errorCodes.Count == 1)
                {
                    return GetResourceValue(defaultErrorCodePrefix);
                }

                if (errorMessage.IsBlank())
                {
                    numberOfUnspecifiedErrors++;
                }
                else
                {
                    // Each found message ends with a newline, so a single found code returns its
                    // text plus a trailing newline.
                    totalErrorMessage += errorMessage + "\n";
                }
            }

            // E.g. codes [1,2,3] with only code 1 found give "msg1\n2 Unspecified errors
            // occurred."; an empty list returns an empty string.
            if (numberOfUnspecifiedErrors > 0)
            {
                var error = "error";

                if (numberOfUnspecifiedErrors > 1)
                    error += "s";

                totalErrorMessage += $"{numberOfUnspecifiedErrors} Unspecified {error} occurred.";
            }

            return totalErrorMessage;
        }

        private string GetResourceValue(string key)
        {
            // The culture is read from the device on every lookup.
            CultureInfo culture = _device.GetCurrentCulture();
            return TranslateHelper.GetValue(culture, key, false, false);
        }
    }
}
