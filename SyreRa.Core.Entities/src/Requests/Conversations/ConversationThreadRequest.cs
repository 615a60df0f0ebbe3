/*
 * Selects a comment thread by association id and comment type, with a flag for leaving out
 * system-generated comments.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Comments;
using Newtonsoft.Json;

namespace SyreRa.Core.Entities.Requests.Conversations
{
    public class ConversationThreadRequest : BaseRequest
    {
        public int AssociationId { get; set; }
        
        public CommentType CommentType { get; set; }
        
        /// <summary>
        /// Defaults to true, so a caller must set it to false to get system-generated comments
        /// included.
        /// </summary>
        public bool ExcludeSystemGeneratedComments { get; set; } = true;
    }
}
