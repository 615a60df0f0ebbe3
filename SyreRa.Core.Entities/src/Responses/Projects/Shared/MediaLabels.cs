/*
 * One media label: its ids, numeric label type with display name, association code and name.
 */
namespace SyreRa.Core.Entities.Responses.Projects.Shared
{
    public class MediaLabels
    {
        public int LabelAssociation { get; set; }

        public int LabelOId { get; set; }

        public int LabelType { get; set; }

        public string LabelTypeName { get; set; }

        public string Name { get; set; }
    }
}
