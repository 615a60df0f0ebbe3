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

        SalesTax = 4
    }
}
