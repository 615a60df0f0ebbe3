/*
 * Reads a typed value from a string-keyed object dictionary, giving default(T) when the key is
 * missing or the value is not a T.
 */
using System.Collections.Generic;

namespace SyreRa.Core.Entities.Extensions
{
    public static class DictionaryExtensions
    {
        public static T GetValueFromGenericDictionary<T>(this Dictionary<string, object> dict, string key)
        {
            if (!dict.TryGetValue(key, out var value)) return default(T);
            // A stored null fails the type test, so it also yields default(T).
            if (!(value is T)) return default(T);

            var type = (T)value;
            return type;
        }
    }
}
