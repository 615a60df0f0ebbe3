namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// Values are explicit, so stored or sent numbers stay stable.
    /// </summary>
    public enum AccountingSettingsType
    {
        AccountingCode = 0,
        VarianceCode = 1,
    }
}
