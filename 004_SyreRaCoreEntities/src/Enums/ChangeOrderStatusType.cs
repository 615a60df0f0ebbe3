namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// None is 0, so Approved is 1 and the rest follow in listed order up to Voided at 5.
    /// </summary>
    public enum ChangeOrderStatusType
    {
        None = 0, Approved, AwaitingApproval, Draft, Declined, Voided
    }
}
