namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// None is 0, so the others run from 1 in the order of ItemType, shifted up by one.
    /// </summary>
    public enum NotificationAssociationType
    {
        None = 0,
        Todoitem,
        Publishedtask,
        Drafttask,
        Templatetask,
        Approvaldocument,
        Message,
        Comment,
        Question,
        Warrantyitem,
        Selectionitem,
        Userfile,
        Contactactivity,
        Bidder,
        Purchaseorder
    }
}
