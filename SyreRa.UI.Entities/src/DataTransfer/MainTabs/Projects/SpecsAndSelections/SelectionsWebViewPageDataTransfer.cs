/*
 * Passes a project id and a selection id to a web view page, with a flag for loading a selection
 * detail.
 */
namespace SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.SpecsAndSelections
{
    public class SelectionsWebViewPageDataTransfer
    {
        public int ProjectId { get; set; }

        public int SelectionId { get; set; }

        public bool IsLoadingForSelectionDetail { get; set; }
    }
}
