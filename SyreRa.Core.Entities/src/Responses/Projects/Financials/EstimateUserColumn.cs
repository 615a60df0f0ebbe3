/*
 * Describes one user-defined column on an estimate: its charge name, calculation type, cost code,
 * display order, a single multiplier or per-cost-type multipliers, and an amount.
 */
using System.Collections.Generic;
using SyreRa.Core.Entities.Enums.MainTabs.Projects.Financials;
using Newtonsoft.Json;

namespace SyreRa.Core.Entities.Responses.Projects.Financials
{
    public class EstimateUserColumn
    {
        /// <summary>
        /// Json.NET reads and writes this property under the key HeaderText, so renaming the C#
        /// property does not change the payload.
        /// </summary>
        [JsonProperty("HeaderText")]
        public string ChargeName { get; set; } = string.Empty;
        public int EstimateId { get; set; } = -1;
        public MarkupMarginType CalculationType { get; set; }
        public int CostCodeOId { get; set; }
		public string CostCodeName { get; set; }
        public List<EstimateCostTypeMultiplier> CostTypeMultiplierList { get; set; }
        public int DisplayOrder { get; set; }
        public int EstimateUserColumnId { get; set; }
        public bool ValueIsCalculated { get; set; }
        public decimal Multiplier { get; set; }
        public decimal Amount { get; set; }
    }
}
