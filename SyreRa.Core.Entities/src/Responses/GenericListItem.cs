/*
 * One selectable list entry with id, text, sort position and a default flag.
 */
using Newtonsoft.Json;

namespace SyreRa.Core.Entities.Responses
{
    public class GenericListItem
    {
        public int DisplayOrder { get; set; }

        public bool IsDefault { get; set; }

        public int ItemId { get; set; }

        public string ItemText { get; set; }
    }
}
