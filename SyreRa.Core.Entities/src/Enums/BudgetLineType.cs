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

        // The name the callers use for an original member takes its value: a change order is an
        // approval document.
        ChangeOrder = ApprovalDocBudgetLine
    }
}
