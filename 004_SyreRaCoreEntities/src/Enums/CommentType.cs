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
        PurchaseOrder
    }
}
