/*
 * Wraps the server's communication endpoints behind typed async methods: bid requests, bid
 * comments, project conversations, comment visibility, partner sharing and message moves. Each
 * method asks the injected IHttpHelper for a base request of the right type, fills in its
 * arguments, and sends it to ControllerName plus an action name, receiving a typed response.
 * UpdateComment is the exception: the caller supplies the whole request, and only identity fields
 * are copied from a fresh base request. Comment updates use the helper's longer-timeout send,
 * while the other calls use the default one. Two move methods share the MoveMessage endpoint and
 * differ only in how the target is chosen.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Http;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Requests;
using SyreRa.Core.Entities.Requests.Bids;
using SyreRa.Core.Entities.Requests.Comments;
using SyreRa.Core.Entities.Requests.Conversations;
using SyreRa.Core.Entities.Responses;
using SyreRa.Core.Entities.Responses.Bids;
using SyreRa.Core.Entities.Responses.Comments;
using SyreRa.Core.Entities.Responses.Conversations;
using SyreRa.Core.Entities.Responses.Projects;

namespace SyreRa.Core.Services
{
    public class CommunicationService : ServiceBase, ICommunicationService
    {
        /// <summary>
        /// Every call goes through this helper, which both supplies the base request and performs
        /// the send.
        /// </summary>
        private readonly IHttpHelper _httpHelper;

        public CommunicationService(IHttpHelper httpHelper)
        {
            _httpHelper = httpHelper;
        }       

        #region Bids

        /// <summary>
        /// bidRequestStatusList is sent unchanged as the status filter. This layer does not check
        /// it for null or empty.
        /// </summary>
        public async Task<List<BidRequestBasicInfo>> GetBidRequestBasicInfoList(int projectId, List<BidRequestStatus> bidRequestStatusList)
        {
            var request = _httpHelper.GetBaseRequest<BidRequestBasicInfoRequest>();
            request.ProjectId = projectId;
            request.BidRequestStatusList = bidRequestStatusList;

            return await _httpHelper.SendRequest<List<BidRequestBasicInfo>, BidRequestBasicInfoRequest>(request, $"{ControllerName}/GetBidRequestBasicInfoList");
        }

        /// <summary>
        /// Only the bid request id is set, and the helper deserializes the reply into a list of
        /// BidBidderConversation.
        /// </summary>
        public async Task<List<BidBidderConversation>> GetBidBidderConversationList(int bidRequestId)
        {
            var request = _httpHelper.GetBaseRequest<BidBidderConversationListRequest>();
            request.BidRequestId = bidRequestId;

            return await _httpHelper.SendRequest<List<BidBidderConversation>, BidBidderConversationListRequest>(request, $"{ControllerName}/GetBidBidderConversationList");
        }

        #endregion

        #region BidAnswers
        /// <summary>
        /// Every argument maps one-to-one onto UpdateBidCommentRequest. sendToAllBidders and
        /// bidderId are both always sent whatever their values, and nothing here relates one to the
        /// other.
        /// </summary>
        public async Task<UpdateCommentOperationResult> UpdateBidComment(int projectId, int bidRequestId, string commentText, bool sendToAllBidders, int bidderId, bool isVisibleToClient,
                                                                            bool isVisibleToPartner, List<FileAttachmentRequest> fileAttachmentList, List<AssignableUser> atMentionedUserList)
        {
            var request = _httpHelper.GetBaseRequest<UpdateBidCommentRequest>();
            request.AtMentionedUserList = atMentionedUserList;
            request.BidRequestId = bidRequestId;
            request.ProjectId = projectId;

            request.BidderId = bidderId;
            request.CommentText = commentText;
            request.IsVisibleToClient = isVisibleToClient;
            request.IsVisibleToPartner = isVisibleToPartner;
            request.SendToAllBidders = sendToAllBidders;
            request.FileAttachmentList = fileAttachmentList;

            return await _httpHelper.SendRequest<UpdateCommentOperationResult, UpdateBidCommentRequest>(request, $"{ControllerName}/UpdateBidComment");
        }

        /// <summary>
        /// The server action is named GetBidRequestIdForBidder, not GetBidId, so search for that
        /// string when tracing the endpoint.
        /// </summary>
        public async Task<BidIdResponse> GetBidId(int bidderId)
        {
            var request = _httpHelper.GetBaseRequest<BidIdRequest>();
            request.BidderId = bidderId;

            return await _httpHelper.SendRequest<BidIdResponse, BidIdRequest>(request, $"{ControllerName}/GetBidRequestIdForBidder");
        }
        #endregion

        #region Conversations

        /// <summary>
        /// This returns every conversation the server lists for the project, with no paging or
        /// filter applied here.
        /// </summary>
        public async Task<List<ProjectConversation>> GetProjectConversationList(int projectId)
        {
            var request = _httpHelper.GetBaseRequest<ProjectConversationRequest>();
            request.ProjectId = projectId;

            return await _httpHelper.SendRequest<List<ProjectConversation>, ProjectConversationRequest>(request, $"{ControllerName}/GetProjectConversationList");
        }        

        /// <summary>
        /// commentFk is sent as AssociationId together with the comment type. GetConversationThread
        /// builds the same request type but also excludes system-generated comments, a field this
        /// call leaves as the helper set it.
        /// </summary>
        public async Task<List<ConversationPartner>> GetConversationPartnerList(int commentFk, CommentType commentType)
        {
            var request = _httpHelper.GetBaseRequest<ConversationThreadRequest>();
            request.AssociationId = commentFk;
            request.CommentType = commentType;

            return await _httpHelper.SendRequest<List<ConversationPartner>, ConversationThreadRequest>(request, $"{ControllerName}/GetConversationPartnerList");
        }

        public async Task<List<ProjectConversationSearchResult>> SearchConversations(int projectId, string searchTerm)
        {
            var request = _httpHelper.GetBaseRequest<SearchRequest>();
            request.ProjectId = projectId;
            request.SearchTerm = searchTerm;
            // These search limits are fixed and sent on every call: 20 for MaxSentenceLength and
            // 10 for MaxResultsToReturn. Callers cannot change them through this method.
            request.MaxSentenceLength = 20;
            request.MaxResultsToReturn = 10;

            return await _httpHelper.SendRequest<List<ProjectConversationSearchResult>, SearchRequest>(request, $"{ControllerName}/PerformSearch");
        }

        public async Task<List<ConversationComment>> GetConversationThread(int commentFk, CommentType commentType)
        {
            var request = _httpHelper.GetBaseRequest<ConversationThreadRequest>();
            request.AssociationId = commentFk;
            request.CommentType = commentType;
            // This is always set to true, so this method gives callers no way to request
            // system-generated comments in the thread.
            request.ExcludeSystemGeneratedComments = true;

            return await _httpHelper.SendRequest<List<ConversationComment>, ConversationThreadRequest>(request, $"{ControllerName}/GetConversationThread");
        }

        public async Task<QuestionAndAnswer> GetQuestionAndAnswerThread(int commentFk)
        {
            var request = _httpHelper.GetBaseRequest<QuestionAndAnswerRequest>();
            // Here the comment key is sent as QuestionId, not as AssociationId like in the
            // conversation calls. System-generated comments are again excluded.
            request.QuestionId = commentFk;
            request.ExcludeSystemGeneratedComments = true;

            return await _httpHelper.SendRequest<QuestionAndAnswer, QuestionAndAnswerRequest>(request, $"{ControllerName}/GetQuestionAnswer");
        }

        /// <summary>
        /// The caller builds this request, so only the identity fields ContractorId, CurrentUserId
        /// and CurrentUserType are copied from a fresh base request. Any other base request fields stay
        /// exactly as the caller left them. The longer timeout is used because the request may
        /// carry attachments.
        /// </summary>
        public async Task<UpdateCommentOperationResult> UpdateComment(UpdateCommentRequest request)
        {
            // This fresh request is used only as a source of identity values and is never sent
            // itself.
            var baseRequest = _httpHelper.GetBaseRequest<UpdateCommentRequest>();
            request.ContractorId = baseRequest.ContractorId;
            request.CurrentUserId = baseRequest.CurrentUserId;
            request.CurrentUserType = baseRequest.CurrentUserType;

            return await _httpHelper.SendRequestWithMaxTimeOut<UpdateCommentOperationResult, UpdateCommentRequest>(request, $"{ControllerName}/UpdateComment");
        }

        /// <summary>
        /// isVisibleToClient goes into the shared SetIsVisibleTo field. Only the endpoint name
        /// tells the server that client visibility is meant. UpdateCommentPartnerVisibility sends
        /// the identical request shape to a different action.
        /// </summary>
        public async Task<UpdateCommentOperationResult> UpdateCommentClientVisibility(int associationId, int commentOId, CommentType commentType, int projectId, bool isVisibleToClient)
        {
            var request = _httpHelper.GetBaseRequest<UpdateCommentVisibilityRequest>();
            request.AssociationId = associationId;
            request.CommentOId = commentOId;
            request.CommentType = commentType;
            request.ProjectId = projectId;
            request.SetIsVisibleTo = isVisibleToClient;

            return await _httpHelper.SendRequest<UpdateCommentOperationResult, UpdateCommentVisibilityRequest>(request, $"{ControllerName}/UpdateCommentClientVisibility");
        }

        /// <summary>
        /// This mirrors UpdateCommentClientVisibility. The flag lands in the same SetIsVisibleTo
        /// field, and only the action name selects partner visibility.
        /// </summary>
        public async Task<UpdateCommentOperationResult> UpdateCommentPartnerVisibility(int associationId, int commentOId, CommentType commentType, int projectId, bool isVisibleToPartner)
        {
            var request = _httpHelper.GetBaseRequest<UpdateCommentVisibilityRequest>();
            request.AssociationId = associationId;
            request.CommentOId = commentOId;
            request.CommentType = commentType;
            request.ProjectId = projectId;
            request.SetIsVisibleTo = isVisibleToPartner;

            return await _httpHelper.SendRequest<UpdateCommentOperationResult, UpdateCommentVisibilityRequest>(request, $"{ControllerName}/UpdateCommentPartnerVisibility");
        }

        /// <summary>
        /// The move target comes from projectEntity: its ItemId is used directly, and its ItemType
        /// is converted with ToMoveMessageTargetType. projectEntity must therefore not be null,
        /// because its members are read without a check.
        /// </summary>
        public async Task<OperationResult> MoveComment(int currentItemId, ItemType currentItemType, bool isVisibleToClient, bool isVisibleToPartner,
                    MessageEntityType messageEntityType, int commentOrQuestionId, int projectId, ProjectEntity projectEntity)
        {
            var request = _httpHelper.GetBaseRequest<MoveMessageRequest>();
            request.CurrentItemId = currentItemId;
            request.CurrentItemType = currentItemType;
            request.IsVisibleToClient = isVisibleToClient;
            request.IsVisibleToPartner = isVisibleToPartner;
            request.MessageEntityType = messageEntityType;
            request.CommentOrQuestionId = commentOrQuestionId;
            request.ProjectId = projectId;

            request.TargetItemId = projectEntity.ItemId;
            request.TargetItemType = projectEntity.ItemType.ToMoveMessageTargetType();

            return await _httpHelper.SendRequest<OperationResult, MoveMessageRequest>(request, $"{ControllerName}/MoveMessage");
        }

        /// <summary>
        /// This is the same MoveMessage call as MoveComment. The difference is that the caller
        /// gives the target id and MoveMessageTargetType directly instead of deriving them from a
        /// ProjectEntity.
        /// </summary>
        public async Task<OperationResult> MoveCommentToMessages(int currentItemId, ItemType currentItemType, bool isVisibleToClient, bool isVisibleToPartner,
           MessageEntityType messageEntityType, int commentOrQuestionId, int projectId, int targetItemId, MoveMessageTargetType targetItemType)
        {
            var request = _httpHelper.GetBaseRequest<MoveMessageRequest>();
            request.CurrentItemId = currentItemId;
            request.CurrentItemType = currentItemType;
            request.IsVisibleToClient = isVisibleToClient;
            request.IsVisibleToPartner = isVisibleToPartner;
            request.MessageEntityType = messageEntityType;
            request.CommentOrQuestionId = commentOrQuestionId;
            request.ProjectId = projectId;

            request.TargetItemId = targetItemId;
            request.TargetItemType = targetItemType;

            return await _httpHelper.SendRequest<OperationResult, MoveMessageRequest>(request, $"{ControllerName}/MoveMessage");
        }

        /// <summary>
        /// anyCommentsVisible is sent as AnyCommentVisibleToPartners. The add and remove partner id
        /// lists are passed as given, with no deduplication or overlap check in this layer.
        /// </summary>
        public async Task<UpdateCommentPartnersResult> UpdateCommentPartners(bool anyCommentsVisible, int associationId, string associationPageUrl, List<int> commentContractorPartnerIdToAddList, List<int> commentContractorPartnerIdToRemoveList,
            int commentOId, CommentType commentType, int projectId, bool shareAllCommentsWithPartners)
        {
            var request = _httpHelper.GetBaseRequest<UpdateCommentPartnerRequest>();
            request.AnyCommentVisibleToPartners = anyCommentsVisible;
            request.AssociationId = associationId;
            request.AssociationPageUrl = associationPageUrl;
            request.CommentContractorPartnerIdToAddList = commentContractorPartnerIdToAddList;
            request.CommentContractorPartnerIdToRemoveList = commentContractorPartnerIdToRemoveList;
            request.CommentOId = commentOId;
            request.CommentType = commentType;
            request.ProjectId = projectId;
            request.ShareAllCommentsWithPartners = shareAllCommentsWithPartners;

            return await _httpHelper.SendRequest<UpdateCommentPartnersResult, UpdateCommentPartnerRequest>(request, $"{ControllerName}/UpdateCommentPartners");
        }

        /// <summary>
        /// isNewComment and shouldGetMentionsUserList both default to false. A call that omits them
        /// therefore asks for an existing comment's settings without the mentions user list.
        /// </summary>
        public async Task<ConversationVisibilitySettingsResponse> GetConversationVisibilitySettings(int associationId, int existingCommentId,
                CommentType commentType, int projectId, bool isNewComment = false, bool shouldGetMentionsUserList = false)
        {
            var request = _httpHelper.GetBaseRequest<ConversationVisibilitySettingsRequest>();
            request.AssociationId = associationId;
            request.CommentType = commentType;
            request.ExistingCommentId = existingCommentId;
            request.IsNewComment = isNewComment;
            request.ProjectId = projectId;
            request.ShouldGetMentionsUserList = shouldGetMentionsUserList;

            return await _httpHelper.SendRequest<ConversationVisibilitySettingsResponse, ConversationVisibilitySettingsRequest>(request, $"{ControllerName}/GetConversationVisibilitySettings");
        }

        #endregion
    }
}
