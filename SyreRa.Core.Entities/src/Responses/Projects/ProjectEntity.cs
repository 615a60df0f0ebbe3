/*
 * A project item with its id, name, type and selection category name.
 */
using SyreRa.Core.Entities.Enums;
using Newtonsoft.Json;

namespace SyreRa.Core.Entities.Responses.Projects
{
    public class ProjectEntity
    {
        public int ItemId { get; set; }
        
        public string ItemName { get; set; }

        public ItemType ItemType { get; set; }

        public string SelectionCategoryName { get; set; }

        /// <summary>
        /// Message items always display as "Messages"; all others use ItemName. Not serialized.
        /// </summary>
        [JsonIgnore]
        public string DisplayedItemName => ItemType == ItemType.Message ? "Messages" : ItemName;
    }
}
