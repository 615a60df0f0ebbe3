/*
 * OperationResult for a selection update, extended with the selection item as it stands after
 * updating.
 */
using Newtonsoft.Json;
using SyreRa.Core.Entities.Requests.Projects.SpecsAndSelections;

namespace SyreRa.Core.Entities.Responses.Projects.SpecsAndSelections
{
    public class UpdateSelectionItemResponse : OperationResult
    {
        public EstimateSpecAndSelectionItem UpdatedSelectionItem { get; set; }
    }
}
