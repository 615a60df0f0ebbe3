namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// Enum to set the association type while adding media
    /// </summary>
    public enum MediaAssociationType
    {
        /// <summary>
        /// Numbered by position from 0. Inserting a member renumbers every association after it.
        /// </summary>
        ChangeOrder,

        Contact,

        DraftTask,

        PendingSelection,

        Project,

        PublishedTask,

        Selection,

        SelectionTemplate,

        TemplateTask,

        /// <summary>
        /// Represents the Bidder Association.
        /// </summary>
        BidBidder,

        /// <summary>
        /// Represents the To-Do Item Association.
        /// </summary>
        ToDoItem,

        /// <summary>
        /// Represents the Warranty Association.
        /// </summary>
        Warranty,

        /// <summary>
        /// Represents the Purchase Order Id Association.
        /// </summary>
        PurchaseOrder,

        /// <summary>
        /// Represents the Job Log Association.
        /// </summary>
        JobLog,

        /// <summary>
        /// Represents the Draw Request/Invoice Association.
        /// </summary>
        Invoice,

        /// <summary>
        /// Represents the Question Association.
        /// </summary>
        Question,

        // Names the callers use, each with a value of its own after the original members.
        ChangeOrderDetails,
        ScheduleTask,
        SelectionItem
    }
}
