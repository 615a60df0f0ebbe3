namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// Type of the budget line
    /// </summary>
    public enum BudgetLineType
    {
        /// <summary>
        /// Type is not set
        /// </summary>
        None = -1,

        /// <summary>
        /// Budget Line created by Draw Request.
        /// </summary>
        ApprovalDocBudgetLine,

        /// <summary>
        /// Budget Line created by user manully.
        /// </summary>
        MarkupBudgetLine,

        /// <summary>
        /// Budget Line created by user manully.
        /// </summary>
        OtherBudgetLine,

        /// <summary>
        /// Budget Line created by Selection Item.
        /// </summary>
        SelectionItemBudgetLine,

        /// <summary>
        /// Budget Line created by Selection Item Option.
        /// </summary>
        SelectionOptionBudgetLine,

        // Names the callers use, each with a value of its own after the original members.
        ChangeOrder = 5
    }
}
