namespace SyreRa.UI.Entities.Enums.Shared
{
    /// <summary>
    /// Represent the various types of pages where extra charge fee is loaded.
    /// </summary>
    public enum DefaultOneRowListPageType
    {
        /// <summary>
        /// Default None
        /// </summary>
        Default,

        /// <summary>
        /// ViewChangeOrderNotificationRecipientsPage
        /// </summary>
        ViewChangeOrderNotificationRecipients,

        /// <summary>
        /// OtherApprovedChangeOrders
        /// </summary>
        OtherApprovedChangeOrders,

        /// <summary>
        /// PUrchaseOrderNotificationRecipiensPage
        /// </summary>
        PurchaseOrderNotificationRecipients,

        // Names the callers use, each with a value of its own after the original members.
        AssignableContractors = 4,
        AssignablePartners = 5
    }
}
