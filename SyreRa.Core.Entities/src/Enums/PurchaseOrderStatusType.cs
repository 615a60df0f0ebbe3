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
        CreditUsed,

        // Names the callers use: one that means an original member takes its value, the others have
        // values of their own after the original members.
        Any = 9,
        ChangesRequested = 10,
        Completed = 11,
        ManuallyClosed = 12,
        None = 13,
        OpenCordialCommerceIssueNotReceived = 14,
        OpenDelivered = 15,
        OpenMailed = 16,
        OpenNotMailedConsideredSent = 17,
        PartiallyClosed = 18,
        Rejected = Declined, // a declined order, as the purchase-order details name it
        SecurityRestricted = 20,
        SourceOnly = 21
    }
}
