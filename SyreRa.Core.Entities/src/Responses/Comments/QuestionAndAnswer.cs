/*
 * A question and its answer, each with date, text and the author's UserInfo, plus the question id
 * and the conversation comments attached to it.
 */
using SyreRa.Core.Entities.Responses.Authentication;
using System;
using System.Collections.Generic;

namespace SyreRa.Core.Entities.Responses.Comments
{
    public class QuestionAndAnswer
    {
        public DateTime AnswerDate { get; set; }
        public UserInfo AnswerUserInfo { get; set; }
        public string AnswerText { get; set; }
        public DateTime QuestionDate { get; set; }
        public UserInfo QuestionUserInfo { get; set; }
        public string QuestionText { get; set; }
        public int QuestionId { get; set; }

        /// <summary>
        /// Not created here; it stays null until a caller assigns it.
        /// </summary>
        public List<ConversationComment> CommentMobileList { get; set; }
    }
}
