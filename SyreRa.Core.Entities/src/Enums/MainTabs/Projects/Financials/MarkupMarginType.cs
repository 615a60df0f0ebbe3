namespace SyreRa.Core.Entities.Enums.MainTabs.Projects.Financials
{
    /// <summary>
    /// Values are explicit from 0, Cost, to 4, SalesTax.
    /// </summary>
    public enum MarkupMarginType
    {
        Cost = 0,

        RunningTotal = 1,

        SellPrice = 2,

        FixedAmount = 3,

        SalesTax = 4,

        // Names the callers use, each with a value of its own after the original members.
        Fixed = 5,
        FlatFee = 6,
        MarginPercentage = 7,
        MarkupPercentage = 8,
        MarkupPercentageInReverse = 9,
        None = 10,
        // The -1605 margin check names the margin percentage column type so.
        Percentage = MarginPercentage,
        TaxPercentage = 12
    }
}
