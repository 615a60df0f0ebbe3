/*
 * Maps a comment type to its matching item type and notification association type, and builds a
 * relative page URL for a comment's item. ToItemDetailUrl gets a format template from
 * GetFormatString, which for published tasks and to-dos also depends on the current user's type.
 * It then fills {0} with the project id and {1} with the conversation id. Types without a template
 * produce null instead of a URL.
 */
using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Entities.Extensions
{
    public static class CommentTypeExtensions
    {
        /// <summary>
        /// Example: Question with project 12 and conversation 34 gives
        /// "shared/questiondetail.aspx?projectOID=12&amp;id=34"; Message, Bidder and PurchaseOrder,
        /// or a published task for a user who is neither contractor nor partner, give null.
        /// </summary>
        public static string ToItemDetailUrl(this CommentType commentType, UserType currentUserType, int projectId, int conversationId)
        {
            var formatString = GetFormatString(commentType, currentUserType);

            // The IsBlank check catches the null templates, so string.Format is never handed a
            // null format.
            return formatString.IsBlank() ? null : string.Format(formatString, projectId, conversationId);
        }


        /// <summary>
        /// Each listed comment type has a direct counterpart; any other value falls back to
        /// Message.
        /// </summary>
        public static ItemType ToItemType(this CommentType commentType)
        {
            switch (commentType)
            {
                case CommentType.Message: return ItemType.Message;
                case CommentType.PublishedTask: return ItemType.PublishedTask;
                case CommentType.Question: return ItemType.Question;
                case CommentType.Selection: return ItemType.SelectionItem;
                case CommentType.ToDo: return ItemType.ToDoItem;
                case CommentType.Warranty: return ItemType.WarrantyItem;
                case CommentType.Bidder: return ItemType.Bidder;
                case CommentType.PurchaseOrder: return ItemType.PurchaseOrder;
                default: return ItemType.Message;
            }
        }

        /// <summary>
        /// Unlike ToItemType, unrecognized values fall back to None rather than Message.
        /// </summary>
        public static NotificationAssociationType ToNotificationAssociationType(this CommentType commentType)
        {
            switch (commentType)
            {
                case CommentType.Message: return NotificationAssociationType.Message;
                case CommentType.PublishedTask: return NotificationAssociationType.Publishedtask;
                case CommentType.Question: return NotificationAssociationType.Question;
                case CommentType.Selection: return NotificationAssociationType.Selectionitem;
                case CommentType.ToDo: return NotificationAssociationType.Todoitem;
                case CommentType.Warranty: return NotificationAssociationType.Warrantyitem;
                case CommentType.Bidder: return NotificationAssociationType.Bidder;
                case CommentType.PurchaseOrder: return NotificationAssociationType.Purchaseorder;
                default: return NotificationAssociationType.None;
            }
        }

        /// <summary>
        /// Placeholder {0} is always the project id and {1} the conversation id, even where the
        /// query string lists id first.
        /// </summary>
        private static string GetFormatString(CommentType commentType, UserType currentUserType)
        {
            switch (commentType)
            {
                case CommentType.Selection: return "shared/selections.aspx?projectOID={0}&sid={1}";
                case CommentType.Question: return "shared/questiondetail.aspx?projectOID={0}&id={1}";
                case CommentType.PublishedTask: return GetFormatStringForPublishedTask(currentUserType);
                case CommentType.ToDo: return GetFormatStringForToDo(currentUserType);
                case CommentType.Warranty: return "shared/addwarranty.aspx?id={1}&projectOID={0}";
                default: return null;
            }
        }

        /// <summary>
        /// Contractors get the to-do edit page; every other user type gets the shared detail page.
        /// </summary>
        private static string GetFormatStringForToDo(UserType currentUserType)
        {
            return currentUserType == UserType.Contractor
                ? "contractor/addtodo.aspx?id={1}&projectOID={0}"
                : "shared/tododetail.aspx?id={1}&projectOID={0}";
        }

        /// <summary>
        /// Only contractors and partners have a published-task page; the partner URL also carries a
        /// fixed return target.
        /// </summary>
        private static string GetFormatStringForPublishedTask(UserType currentUserType)
        {
            switch (currentUserType)
            {
                case UserType.Contractor: return "contractor/SchDetail.aspx?id={1}&projectOID={0}";
                case UserType.Partner: return "partner/PartnerSchDetail.aspx?returnUrl=schlist&id={1}&projectOID={0}";
                default: return null;
            }
        }
    }
}
