namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// Values are explicit, so stored or sent numbers stay stable.
    /// </summary>
    public enum AccountingSettingsType
    {
        AccountingCode = 0,
        VarianceCode = 1,

        // Names the callers use for the members above.
        Accounting = AccountingCode,
        AccountingCodes = AccountingCode,
        Contractor = VarianceCode
    }
}
