/*
 * Identifies a spec and selection details page by selection name and id.
 */
namespace SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.SpecsAndSelections
{
    public class SpecAndSelectionDetailsPageDataTransfer
    {
        public string SelectionName { get; set; }

        public int SelectionId { get; set; }
    }
}
