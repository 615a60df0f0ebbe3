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

        // Names the callers use: one that means an original member takes its value, the others have
        // values of their own after the original members.
        Bid = Bidder, // a bidder's conversation, as the conversation lists and the thread page read it
        BidQuestion = Bidder, // a bidder's thread, as a reply is sent through the bid endpoint
        Conversation = Message, // the project's messages thread, as the conversations page opens it
        Messages = Message, // the same thread, as the compose and move-comment pages name it
        PunchItem = 19,
        QuestionAnswerThreadEntire = Question, // a question's thread, as the thread page loads it with its answer
        ScheduleTask = PublishedTask, // a schedule task's thread, as its details page opens it
        ScheduleTaskUpdate = PublishedTask, // a schedule task's thread, as a posted comment refreshes the task's details
        SpecsAndSelections = Selection, // a selection's thread, as its details page opens it
        question = Question // a question's thread, as a notification opens it
    }
}
