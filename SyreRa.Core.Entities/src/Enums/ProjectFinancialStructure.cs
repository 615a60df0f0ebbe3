namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// FixedPrice is 0 and OpenBook is 1, numbered by position.
    /// </summary>
    public enum ProjectFinancialStructure
    {
        FixedPrice,
        OpenBook,

        // Names the callers use, each with a value of its own after the original members.
        ContingencyAndAllowance,
        Cost,
        CostPlus,
        EstimatedProfit,
        InternalContractorEstimates,
        Nested,
        Unit
    }
}
