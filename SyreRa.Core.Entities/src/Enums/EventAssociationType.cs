namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// Enum to represent associations types for Events
    /// </summary>
    public enum EventAssociationType
    {
        /// <summary>
        /// Only value 2 is defined, so 0 and 1 do not name a member.
        /// </summary>
        PurchaseOrders = 2
    }
}
