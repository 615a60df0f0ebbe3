/*
 * Wraps a list of EstimateSpecAndSelectionItem records, the details for several selections at
 * once.
 */
using System.Collections.Generic;
using SyreRa.Core.Entities.Requests.Projects.SpecsAndSelections;

namespace SyreRa.Core.Entities.Responses.Projects.SpecsAndSelections
{
    public class SpecAndSelectionDetailsListResponse
    {
        public List<EstimateSpecAndSelectionItem> SelectionDetailList { get; set; }
    }
}
