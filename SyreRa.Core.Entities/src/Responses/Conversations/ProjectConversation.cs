/*
 * One comment or question in a project's conversation list. Its two computed display properties
 * are not serialized.
 */
using SyreRa.Core.Entities.Enums;
using Newtonsoft.Json;
using System;

namespace SyreRa.Core.Entities.Responses.Conversations
{
    public class ProjectConversation
    {
        public string AssociatedItemName { get; set; }
        public DateTime CommentDateTime { get; set; }
        public int CommentFK { get; set; }
        public int CommentOrQuestionId { get; set; }
        public string CommentText { get; set; }
        public CommentType CommentType { get; set; }
        public bool IsQuestion { get; set; }
        public string UserFirstName { get; set; }
        public string UserLastName { get; set; }
        [JsonIgnore]
        public string UserFullName { get => UserFirstName + " " + UserLastName; }
        [JsonIgnore]
        public string DisplayedItemName { get => CommentType == CommentType.Message ? "Messages" : AssociatedItemName; }
    }
}
