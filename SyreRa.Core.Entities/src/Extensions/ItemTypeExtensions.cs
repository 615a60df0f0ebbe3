/*
 * Maps an item type back to its comment type, the reverse of CommentTypeExtensions.ToItemType, and
 * to the target type used when moving a message.
 */
using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Entities.Extensions
{
    public static class ItemTypeExtensions
    {
        /// <summary>
        /// Unrecognized item types fall back to Message, the same fallback ToItemType uses in the
        /// other direction.
        /// </summary>
        public static CommentType ToCommentType(this ItemType item)
        {
            switch (item)
            {
                case ItemType.ToDoItem: return CommentType.ToDo;
                case ItemType.PublishedTask: return CommentType.PublishedTask;
                case ItemType.Question: return CommentType.Question;
                case ItemType.WarrantyItem: return CommentType.Warranty;
                case ItemType.Bidder: return CommentType.Bidder;
                case ItemType.Message: return CommentType.Message;
                case ItemType.SelectionItem: return CommentType.Selection;
                case ItemType.PurchaseOrder: return CommentType.PurchaseOrder;
                default: return CommentType.Message;
            }
        }

        /// <summary>
        /// Only to-do, warranty, selection, published task and question items have a move target;
        /// every other type, including Message, Bidder and PurchaseOrder, maps to NewMessage.
        /// </summary>
        public static MoveMessageTargetType ToMoveMessageTargetType(this ItemType item)
        {
            switch (item)
            {
                case ItemType.ToDoItem: return MoveMessageTargetType.ToDo;
                case ItemType.WarrantyItem: return MoveMessageTargetType.Warranty;
                case ItemType.SelectionItem: return MoveMessageTargetType.Selection;
                case ItemType.PublishedTask: return MoveMessageTargetType.PublishedTask;
                case ItemType.Question: return MoveMessageTargetType.Question;
            }

            return MoveMessageTargetType.NewMessage;
        }
    }
}
