namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// Numbered by position from 0. Inserting a member renumbers every later one, from Message
    /// onward.
    /// </summary>
    public enum CommentType
    {
        LogDeliveries,
        LogEmpwork,
        LogIncidents,
        LogIssues,
        LogTradework,
        LogUpcoming,
        LogVisitors,
        Message,
        PublishedTask,
        Question,
        Selection,
        ToDo,
        Warranty,
        Bidder,
        PurchaseOrder,

        // Names the callers use, each with a value of its own after the original members.
        Bid,
        BidQuestion,
        Conversation,
        Messages,
        PunchItem,
        QuestionAnswerThreadEntire,
        ScheduleTask,
        ScheduleTaskUpdate,
        SpecsAndSelections,
        question
    }
}
