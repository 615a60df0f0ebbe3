/*
 * Pairs a spec and selection cost line to be saved with its line item state, for an add or edit
 * cost line page.
 */
using SyreRa.Core.Entities.Enums.MainTabs.Projects.SpecsAndSelections;
using SyreRa.Core.Entities.Requests.Projects.SpecsAndSelections;

namespace SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.SpecsAndSelections
{
    public class AddEditSpecAndSelectionCostLineDataTransfer
    {
        public SpecAndSelectionLineItemState LineItemState { get; set; }

        public SpecAndSelectionCostLine CostLineToSave { get; set; }
    }
}
