/*
 * Holds one comment for display, built either from a ConversationComment or from one side of a
 * QuestionAndAnswer pair, so both sources can be shown in one shape. The conversation path copies
 * every field across. The question path fills only the text, date, key, type, author and
 * visibility fields and leaves the rest at their defaults. Neither constructor sets
 * IsCommentByCurrentUser, so it stays false until a caller sets it.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Authentication;
using System;
using System.Collections.Generic;

namespace SyreRa.Core.Entities.Responses.Comments
{
    public class Comment
	{	
        public Comment()
        {         
        }

        /// <summary>
        /// Copies all fifteen ConversationComment properties one to one. The two lists are assigned
        /// by reference, so the new Comment and its source share the same list objects. IsQuestion
        /// and IsAnswer stay false on this path.
        /// </summary>
        public Comment(ConversationComment commentData)
        {
            CommentText = commentData.CommentText;
            CommentDateTime = commentData.CommentDateTime;
            CommentFK = commentData.CommentFK;
            CommentMovedOn = commentData.CommentMovedOn;
            CommentOId = commentData.CommentOId;
            CommentTypeId = commentData.CommentTypeId;
            FileAttachmentList = commentData.FileAttachmentList;
            IsVisibleToClient = commentData.IsVisibleToClient;
            IsVisibleToPartner = commentData.IsVisibleToPartner;
            MentionList = commentData.MentionList;
            UpdatedForClient = commentData.UpdatedForClient;
            UpdatedForContractor = commentData.UpdatedForContractor;
            UserInfoData = commentData.UserInfoData;
            UserOId = commentData.UserOId;
            CommentMovedTextExists = commentData.CommentMovedTextExists;
        }

        /// <summary>
        /// isQuestion picks the question half or the answer half of the pair, and exactly one of
        /// IsQuestion and IsAnswer ends up true. FileAttachmentList and MentionList stay null,
        /// CommentOId stays 0, and the moved and updated dates stay DateTime.MinValue.
        /// </summary>
        public Comment(QuestionAndAnswer questionAndAnswer, bool isQuestion)
        {
            CommentText = isQuestion ? questionAndAnswer.QuestionText : questionAndAnswer.AnswerText;
            CommentDateTime = isQuestion ? questionAndAnswer.QuestionDate : questionAndAnswer.AnswerDate;
            // Both halves use QuestionId as CommentFK and CommentType.Question as their type, so
            // an answer carries the same key as its question.
            CommentFK = questionAndAnswer.QuestionId;
            CommentTypeId = CommentType.Question;
            UserInfoData = isQuestion ? questionAndAnswer.QuestionUserInfo : questionAndAnswer.AnswerUserInfo;
            UserOId = isQuestion ? questionAndAnswer.QuestionUserInfo.UserOId : questionAndAnswer.AnswerUserInfo.UserOId;
            IsVisibleToClient = false;
            IsVisibleToPartner = false;
            IsQuestion = isQuestion;
            IsAnswer = !isQuestion;
        }
        
        public bool CommentMovedTextExists { get; set; }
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
		public bool IsCommentByCurrentUser { get; set; }
        public bool IsQuestion { get; set; }
        public bool IsAnswer { get; set; }
    }
}
