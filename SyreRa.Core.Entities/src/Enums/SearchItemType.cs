namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// Enum to represent search results types returned by the search method.
    /// </summary>
    public enum SearchItemType
    {
        /// <summary>
        /// Document type not set.
        /// </summary>
        None = 0,

        /// <summary>
        /// To-do
        /// </summary>
        ToDoItem = 1,

        /// <summary>
        /// Task that has been published already
        /// </summary>
        PublishedTask = 2,

        /// <summary>
        /// Draw Request
        /// </summary>
        ApprovalDocument = 3,

        /// <summary>
        /// General Message
        /// </summary>
        Message = 4,

        /// <summary>
        /// A general comment
        /// </summary>
        Comment = 5,

        /// <summary>
        /// Question
        /// </summary>
        Question = 6,

        /// <summary>
        /// Warranty Item
        /// </summary>
        WarrantyItem = 7,

        /// <summary>
        /// Selection  Item
        /// </summary>
        SelectionItem = 8,

        /// <summary>
        /// Bidder Item
        /// </summary>
        Bidder = 9,

        /// <summary>
        /// Job Log item of type Delivery.
        /// </summary>
        JobLogDeliveries = 10,

        /// <summary>
        /// Job Log item of type EmpWork.
        /// </summary>
        JobLogEmpWork = 11,

        /// <summary>
        /// Job Log item of type Incidents.
        /// </summary>
        JobLogIncidents = 12,

        /// <summary>
        /// Job Log item of type Issue.
        /// </summary>
        JobLogIssues = 13,

        /// <summary>
        /// Job Log item of type TradeWork.
        /// </summary>
        JobLogTradeWork = 14,

        /// <summary>
        /// Job Log item of type Upcoming.
        /// </summary>
        JobLogUpcoming = 15,

        /// <summary>
        /// Job Log item of type Visitors.
        /// </summary>
        JobLogVisitors = 16,

        /// <summary>
        /// Project item.
        /// </summary>
        Project = 17
    }
}
