/*
 * Wraps a single EstimateSpecAndSelectionItem, the detail for one selection item.
 */
using Newtonsoft.Json;
using SyreRa.Core.Entities.Requests.Projects.SpecsAndSelections;

namespace SyreRa.Core.Entities.Responses.Projects.SpecsAndSelections
{
    public class SelectionItemDetailResponse
    {
        public EstimateSpecAndSelectionItem SelectionItemDetail { get; set; }
    }
}
