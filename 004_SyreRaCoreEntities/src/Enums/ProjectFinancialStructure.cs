namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// FixedPrice is 0 and OpenBook is 1, numbered by position.
    /// </summary>
    public enum ProjectFinancialStructure
    {
        FixedPrice,
        OpenBook
    }
}
