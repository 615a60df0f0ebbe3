/*
 * Looks up a localized string in the Strings.Resources table. It tries the requested culture, then
 * the current UI culture, then a platform-suffixed key, and can change the case of the result.
 */
using System;
using System.Globalization;
using System.Resources;
using Xamarin.Forms;

namespace SyreRa.Core.Entities.Resources
{
    public class TranslateHelper
    {
        public static string GetValue(CultureInfo cultureInfo, string key, bool allCaps = false, bool allLower = false)
        {
            ResourceManager resourceManager = new ResourceManager(typeof(Strings.Resources));
            string term = null;

            try
            {
                term = resourceManager.GetString(key, cultureInfo);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }

            if (term == null)
            {
                try
                {
                    // A lookup with no culture argument uses the thread's current UI culture.
                    term = resourceManager.GetString(key);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }

            if (term == null)
            {
                // For example, key "Title" on Android becomes "Title_Android".
                string platformSpecificResourceTag = key + "_" + Device.RuntimePlatform;

                term = resourceManager.GetString(platformSpecificResourceTag, cultureInfo);
            }

            if (term == null)
            {
                // When no lookup finds the key, callers get an empty string rather than null.
                return string.Empty;
            }

            // If both flags are set, allCaps wins; case changes follow the requested culture's
            // rules.
            if (allCaps)
                return term.ToUpper(cultureInfo);
            if (allLower)
                return term.ToLower(cultureInfo);

            return term;
        }
    }
}
