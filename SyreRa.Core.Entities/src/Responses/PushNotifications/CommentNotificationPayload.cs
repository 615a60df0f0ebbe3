/*
 * Push notification data for a comment: the comment's key, its project, comment type and
 * associated item name.
 */
using SyreRa.Core.Entities.Enums;
using Newtonsoft.Json;

namespace SyreRa.Core.Entities.Responses.PushNotifications
{
    public class CommentNotificationPayload
    {
        public int CommentFK { get; set; }

        public int ProjectId { get; set; }

        public CommentType CommentType { get; set; }

        public string AssociatedItemName { get; set; }
    }
}
