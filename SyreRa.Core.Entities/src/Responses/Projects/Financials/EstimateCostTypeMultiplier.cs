/*
 * Pairs an estimate cost type id with a decimal multiplier for that type.
 */
namespace SyreRa.Core.Entities.Responses.Projects.Financials
{
    public class EstimateCostTypeMultiplier
    {
        public int ContractorEstimateCostTypeId { get; set; }
        public decimal Multiplier { get; set; }
    }
}
