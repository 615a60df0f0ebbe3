/*
 * Finds the first list item whose ItemId equals the given id, or null when none does.
 */
using SyreRa.Core.Entities.Responses;
using System.Collections.Generic;
using System.Linq;

namespace SyreRa.Core.Entities.Extensions
{
    public static class GenericListExtensions
    {
        public static GenericListItem GetMatching(this IEnumerable<GenericListItem> list, int id) => list.FirstOrDefault(i => i.ItemId == id);
    }
}
