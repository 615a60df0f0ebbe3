namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// Values are explicit, so stored or sent numbers stay stable.
    /// </summary>
    public enum AccountingSettingsType
    {
        AccountingCode = 0,
        VarianceCode = 1,

        // Names the callers use, each with a value of its own after the original members.
        Accounting = 2,
        AccountingCodes = 3,
        Contractor = 4
    }
}
