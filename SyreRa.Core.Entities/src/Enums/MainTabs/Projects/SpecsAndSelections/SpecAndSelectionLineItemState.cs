namespace SyreRa.Core.Entities.Enums.MainTabs.Projects.SpecsAndSelections
{
    /// <summary>
    /// Delete is 3 and 2 is unused, which keeps Delete the same number as in
    /// PurchaseOrderLineItemState.
    /// </summary>
    public enum SpecAndSelectionLineItemState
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
        /// Indicates that a current line item will be deleted based on user input.
        /// </summary>
        Delete = 3,

        // Names the callers use, each with a value of its own after the original members.
        New = 4
    }
}
