/*
 * Null-tolerant emptiness checks for sequences, plus a helper that appends every item of one
 * sequence to a collection.
 */
using System.Collections.Generic;
using System.Linq;

namespace SyreRa.Core.Entities.Extensions
{
    public static class CollectionExtensions
    {
        public static bool IsEmpty<T>(this IEnumerable<T> toCheck)
        {
            // A null sequence counts as empty, so HasItems returns false for null instead of
            // throwing.
            return toCheck.IsNull() || !toCheck.Any();
        }

        public static bool HasItems<T>(this IEnumerable<T> toCheck)
        {
            return !toCheck.IsEmpty();
        }

        public static void AddRange<T>(this ICollection<T> destination, IEnumerable<T> source)
        {
            // Items are added one at a time through the destination's own Add rules; a null source
            // throws when enumerated.
            foreach (var item in source) destination.Add(item);
        }
    }
}
