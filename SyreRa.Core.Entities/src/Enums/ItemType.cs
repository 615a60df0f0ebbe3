namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// Enum that represents the type for the CurrentItem section in the Commnunications details page.
    /// </summary>
    public enum ItemType
    {
        /// <summary>
        /// To-do
        /// </summary>
        ToDoItem = 0,

        /// <summary>
        /// Task that has been published already
        /// </summary>
        PublishedTask = 1,

        /// <summary>
        /// Task that has not yet been published
        /// </summary>
        DraftTask = 2,

        /// <summary>
        /// Draft
        /// </summary>
        TemplateTask = 3,

        /// <summary>
        /// Draw Request
        /// </summary>
        ApprovalDocument = 4,

        /// <summary>
        /// General Message
        /// </summary>
        Message = 5,

        /// <summary>
        /// A general comment
        /// </summary>
        Comment = 6,

        /// <summary>
        /// Question
        /// </summary>
        Question = 7,

        /// <summary>
        /// Warranty Item
        /// </summary>
        WarrantyItem = 8,

        /// <summary>
        /// Selection  Item
        /// </summary>
        SelectionItem = 9,

        /// <summary>
        /// User file, placed between SelectionItem and ContactActivity.
        /// </summary>
        UserFile = 10,

        /// <summary>
        /// Contact Activity
        /// </summary>
        ContactActivity = 11,

        /// <summary>
        /// Bidder Item
        /// </summary>
        Bidder = 12,

        /// <summary>
        /// Purchase Order
        /// </summary>
        PurchaseOrder = 13,

        // Names the callers use. Contact, Issue, Schedule and ToDo name the work items that arrive as
        // ContactActivity, WarrantyItem, PublishedTask and ToDoItem, so each takes that member's value;
        // the others each have a value of their own after the original members.
        Bid = 14,
        Contact = ContactActivity,
        Contract = 16,
        Cost_Map = 17,
        Current_Selections = 18,
        DailyJournal = 19,
        Divider = 20,
        Drawings = 21,
        Event = 22,
        Follow_Up = 23,
        Issue = WarrantyItem,
        Messages = 25,
        ProjectConversation = 26,
        ProjectGallery = 27,
        Purchase_Orders = 28,
        Quotes = 29,
        Schedule = PublishedTask,
        ScheduleTask = 31,
        Scheduler = 32,
        SelectableHomeowners = 33,
        SelectableTradePartners = 34,
        Task = 35,
        ToDo = ToDoItem,
        To_Do = 37,
        To_Dos = 38,
        Warranty = 39,
        Work_Orders = 40
    }
}
