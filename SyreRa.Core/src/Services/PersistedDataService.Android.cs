using System;
using System.Globalization;
using Xamarin.Essentials;

namespace SyreRa.Core.Services
{
    public partial class PersistedDataService
    {
        /// <summary>
        /// Stores the value in the preferences file. Strings, ints and bools keep their type, so
        /// GetValueOrDefault reads them back as written; any other value is kept as its invariant
        /// text.
        /// </summary>
        public bool PersistValue<T>(string key, T value)
        {
            try
            {
                switch (value)
                {
                    case string stringValue:
                        Preferences.Set(key, stringValue, FileName);
                        break;
                    case int intValue:
                        Preferences.Set(key, intValue, FileName);
                        break;
                    case bool boolValue:
                        Preferences.Set(key, boolValue, FileName);
                        break;
                    default:
                        Preferences.Set(key, Convert.ToString(value, CultureInfo.InvariantCulture), FileName);
                        break;
                }

                return true;
            }
            catch (Exception e)
            {
                _analyticsService.LogException(e);
                return false;
            }
        }
    }
}
