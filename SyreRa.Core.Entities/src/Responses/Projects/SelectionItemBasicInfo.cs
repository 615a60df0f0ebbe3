/*
 * A selection item's id and name with its category id and name and owning project id.
 */
namespace SyreRa.Core.Entities.Responses.Projects
{
    public class SelectionItemBasicInfo
    {
        public int SelectionItemId { get; set; }

        public string SelectionItemName { get; set; }

        public string CategoryName { get; set; }

        public int CategoryId { get; set; }

        public int ProjectId { get; set; }
    }
}
