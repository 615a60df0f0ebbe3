/*
 * Carries a conversation comment as received, with the same fifteen properties that Comment's
 * conversation constructor copies one by one. A property added here reaches Comment only if a
 * matching assignment is added to that constructor. The four DateTime properties are non-nullable,
 * so they read DateTime.MinValue when never set.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Authentication;
using System;
using System.Collections.Generic;

namespace SyreRa.Core.Entities.Responses.Comments
{
    public class ConversationComment
    {
        public string CommentText { get; set; }
        public DateTime CommentDateTime { get; set; }
        public int CommentFK { get; set; }
        public DateTime CommentMovedOn { get; set; }
        public int CommentOId { get; set; }
        public CommentType CommentTypeId { get; set; }
        public List<FileAttachment> FileAttachmentList { get; set; }
        public bool IsVisibleToClient { get; set; }
        public bool IsVisibleToPartner { get; set; }
        public List<CommentMention> MentionList { get; set; }
        public DateTime UpdatedForClient { get; set; }
        public DateTime UpdatedForContractor { get; set; }
        public UserInfo UserInfoData { get; set; }
        public int UserOId { get; set; }
        public bool CommentMovedTextExists { get; set; }
    }
}
