namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// Enum to represent the tempate type for the menu
    /// </summary>
    public enum MenuItemType
    {
        /// <summary>
        /// Numbering starts at 1 and skips values such as 9, 14 to 17 and 21. Keep them explicit.
        /// </summary>
        ToDoItem = 1,

        Schedule = 2,

        ApprovalDocument = 3,

        Communications = 4,

        Comment = 5,

        Question = 6,

        WarrantyItem = 7,

        SelectionItem = 8,

        JobLog = 10,

        Files = 11,

        Photos = 12,

        Financials = 13,

        BidRequest = 18,

        PurchaseOrder = 19,

        /// <summary>
        /// Represent the Menu item for Partner My Tasks.
        /// </summary>
        PartnerMyTasks = 20,

        /// <summary>
        /// Represents Budgeted hours menu item type
        /// </summary>
        BudgetedHours = 22,

        /// <summary>
        /// Represent the Menu item for Project Overview.
        /// </summary>
        ProjectOverview = 23,

        // Names the callers use: each that means an original member (another spelling or another
        // name for it) takes its value, and Info has a value of its own after the original members.
        Budget = Financials,
        ChangeOrder = ApprovalDocument,
        Info = 26,
        Media = Photos,
        Messages = Communications,
        PurchaseOrders = PurchaseOrder,
        Questions = Question,
        Selections = SelectionItem,
        ToDo = ToDoItem,
        Warranty = WarrantyItem
    }
}
