namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// None is 0, so Approved is 1 and the rest follow in listed order up to Voided at 5.
    /// </summary>
    public enum ChangeOrderStatusType
    {
        None = 0, Approved, AwaitingApproval, Draft, Declined, Voided,

        // Names the callers use: one that spells or means an original member takes its value, the
        // others have values of their own after the original members.
        Accepted = 6,
        All = 7,
        HasBeenDeclinedOrVoid = 8,
        Pending = AwaitingApproval, // the list's filter for the orders awaiting approval
        PendingReview = AwaitingApproval, // an order awaiting the client's approval (its PayPal link)
        Requested = AwaitingApproval, // an approver's entry awaiting that user's approval
        Void = Voided // the list's "Declined or voided" filter and its group header
    }
}
