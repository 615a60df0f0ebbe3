namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// Delete is 3 here. In SpecAndSelectionLineItemState, Delete is also 3 but that enum has no
    /// View, so keep the numbers lined up when editing either one.
    /// </summary>
    public enum PurchaseOrderLineItemState
    {
        /// <summary>
        /// Indicates that a new line item will be added based on user input.
        /// </summary>
        Add = 0,

        /// <summary>
        /// Indicates that a current line item will get an update based on user input.
        /// </summary>
        Edit = 1,

        /// <summary>
        /// Indicates that a current line item is just for viewing.
        /// </summary>
        View = 2,

        /// <summary>
        /// Indicates that a current line item will be deleted based on user input.
        /// </summary>
        Delete = 3,

        // Names the callers use for the members above.
        New = Add,
        Remove = Delete,
        ViewOnly = View
    }
}
