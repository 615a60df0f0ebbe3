/*
 * A spec-and-selection category: its id and name, both marked as data members.
 */
using System.Runtime.Serialization;

namespace SyreRa.Core.Entities.Responses.Projects.SpecsAndSelections
{
    public class SpecAndSelectionCategory
    {
        [DataMember]
        public int ItemId { get; set; }

        [DataMember]
        public string Name { get; set; }
    }
}
