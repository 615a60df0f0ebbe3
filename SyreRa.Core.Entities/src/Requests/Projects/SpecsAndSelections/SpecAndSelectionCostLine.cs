/*
 * Describes one cost line of a spec or selection: quantity, unit cost, extended cost, sell price,
 * cost type, unit of measure, cost code, display order and notes.
 */
using System;
using System.Collections.Generic;
using SyreRa.Core.Entities.Responses.Projects.Financials;

namespace SyreRa.Core.Entities.Requests.Projects.SpecsAndSelections
{
    public class SpecAndSelectionCostLine
    {
        public string Description { get; set; } = string.Empty;

        public int EstimateId { get; set; } = -1;
        
        /// <summary>
        /// Stored as given; nothing in this class works it out from Quantity and UnitCost.
        /// </summary>
        public decimal ExtendedCost { get; set; }
        
        public string Notes { get; set; } = string.Empty;

        public decimal Quantity { get; set; }

        /// <summary>
        /// The id fields start at -1 and the name fields start as empty strings.
        /// </summary>
        public int ContractorEstimateCostTypeId { get; set; } = -1;

        public int ContractorUnitOfMeasureId { get; set; } = -1;

        public string ContractorUnitOfMeasureName { get; set; } = string.Empty;

        public int CostCodeOId { get; set; } = -1;

        public string CostCodeName { get; set; } = string.Empty;

        public int DisplayOrder { get; set; }

        public decimal SellPrice { get; set; }
        
        public decimal UnitCost { get; set; }

        public List<EstimateUserColumn> EstimateUserColumnList { get; set; } = new List<EstimateUserColumn>();

        /// <summary>
        /// If left unset, this is Guid.Empty.
        /// </summary>
        public Guid TemporaryGuid { get; set; }
    }
}
