/*
 * Declares messaging operations for bids and project conversations. Bid calls list bid requests by
 * status, list bidder conversations and post bid comments. Conversation calls list, search and
 * read threads keyed by a comment foreign key and a CommentType; they also update comments and
 * their client or partner visibility, move comments, and set which partners see a comment. Writes
 * return UpdateCommentOperationResult, OperationResult or UpdateCommentPartnersResult.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Requests.Comments;
using SyreRa.Core.Entities.Responses;
using SyreRa.Core.Entities.Responses.Bids;
using SyreRa.Core.Entities.Responses.Comments;
using SyreRa.Core.Entities.Responses.Conversations;
using SyreRa.Core.Entities.Responses.Projects;

namespace SyreRa.Core.Entities.Interfaces.Services
{
    public interface ICommunicationService
    {
        Task<List<BidRequestBasicInfo>> GetBidRequestBasicInfoList(int projectId, List<BidRequestStatus> bidRequestStatusList);
        Task<List<BidBidderConversation>> GetBidBidderConversationList(int bidRequestId);
        /// <summary>
        /// sendToAllBidders is passed together with a bidderId. File attachments and at-mentioned
        /// users travel with the comment text in the same call.
        /// </summary>
        Task<UpdateCommentOperationResult> UpdateBidComment(int projectId, int bidRequestId, string commentText, bool sendToAllBidders,
            int bidderId, bool isVisibleToClient, bool isVisibleToPartner, List<FileAttachmentRequest> fileAttachmentList, List<AssignableUser> atMentionedUserList);

        Task<BidIdResponse> GetBidId(int bidderId);

        Task<List<ProjectConversation>> GetProjectConversationList(int projectId);
        
        Task<List<ConversationPartner>> GetConversationPartnerList(int commentFk, CommentType commentType);
        Task<List<ProjectConversationSearchResult>> SearchConversations(int projectId, string searchTerm);
        Task<List<ConversationComment>> GetConversationThread(int commentFk, CommentType commentType);
        Task<QuestionAndAnswer> GetQuestionAndAnswerThread(int commentFk);
        Task<UpdateCommentOperationResult> UpdateComment(UpdateCommentRequest request);
        Task<UpdateCommentOperationResult> UpdateCommentClientVisibility(int associationId, int commentOId, CommentType commentType, int projectId, bool isVisibleToClient);
        Task<UpdateCommentOperationResult> UpdateCommentPartnerVisibility(int associationId, int commentOId, CommentType commentType, int projectId, bool isVisibleToPartner);
        Task<OperationResult> MoveComment(int currentItemId, ItemType currentItemType,
            bool isVisibleToClient, bool isVisibleToPartner, MessageEntityType messageEntityType,
            int commentOrQuestionId, int projectId, ProjectEntity projectEntity);
        /// <summary>
        /// Differs from MoveComment by naming a target item id and a MoveMessageTargetType instead
        /// of a ProjectEntity.
        /// </summary>
        Task<OperationResult> MoveCommentToMessages(int currentItemId, ItemType currentItemType,
            bool isVisibleToClient, bool isVisibleToPartner, MessageEntityType messageEntityType,
            int commentOrQuestionId, int projectId, int targetItemId, MoveMessageTargetType targetItemType);

        /// <summary>
        /// Partners to add and partners to remove are sent as two separate id lists, along with
        /// shareAllCommentsWithPartners and anyCommentsVisible.
        /// </summary>
        Task<UpdateCommentPartnersResult> UpdateCommentPartners(bool anyCommentsVisible, int associationId, string associationPageUrl,
            List<int> commentContractorPartnerIdToAddList, List<int> commentContractorPartnerIdToRemoveList,
            int commentOId, CommentType commentType, int projectId, bool shareAllCommentsWithPartners);
        /// <summary>
        /// isNewComment and shouldGetMentionsUserList default to false when called through this
        /// interface.
        /// </summary>
        Task<ConversationVisibilitySettingsResponse> GetConversationVisibilitySettings(
            int associationId, int existingCommentId, CommentType commentType, int projectId, bool isNewComment = false, bool shouldGetMentionsUserList = false);
    }
}
