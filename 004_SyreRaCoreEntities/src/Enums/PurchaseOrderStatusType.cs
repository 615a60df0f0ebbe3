namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// All is -1 and acts as a filter rather than a real status. Draft holds 0.
    /// </summary>
    public enum PurchaseOrderStatusType
    {
        All = -1,
        Draft,
        Released,
        Accepted,
        Billed,
        Paid,
        Voided,
        ReadyToPay,
        Declined,
        CreditUsed
    }
}
