/*
 * Builds change-order requests and forwards them to the ChangeOrders server controller through the
 * injected IHttpHelper. Every method follows the same sequence: get a base request of the matching
 * type from the helper, copy the arguments onto it, then send it to "ChangeOrders/" plus an action
 * name. Four reads return the reply as a plain string. The details-for-edit read and the
 * state-changing calls ask the helper for a typed result, such as ChangeOrderDetailsResponse or
 * OperationResult. Apart from the helper, the class keeps no state of its own.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Interfaces.Http;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Requests.Comments;
using SyreRa.Core.Entities.Requests.Projects;
using SyreRa.Core.Entities.Requests.Projects.ChangeOrders;
using SyreRa.Core.Entities.Responses;
using SyreRa.Core.Entities.Responses.Comments;
using SyreRa.Core.Entities.Responses.Projects.ChangeOrders;

namespace SyreRa.Core.Services
{
    public class ChangeOrdersService : ServiceBase, IChangeOrdersService
    {
        /// <summary>
        /// Every call goes through this helper, which both supplies the base request and performs
        /// the send.
        /// </summary>
        private readonly IHttpHelper _httpHelper;
        public ChangeOrdersService(IHttpHelper httpHelper)
        {
            _httpHelper = httpHelper;
        }

        /// <summary>
        /// This is the prefix of every endpoint path built here. For example, GetChangeOrderDetails
        /// is sent to "ChangeOrders/GetChangeOrderDetails".
        /// </summary>
        protected override string ControllerName => "ChangeOrders";

        public async Task<string> GetChangeOrderListForProject(int projectId)
        {
            // The request object comes from the helper, so any shared fields it sets are in place
            // before the project id is added. The reply is returned as a string and is not
            // deserialized here.
            var request = _httpHelper.GetBaseRequest<ChangeOrderListRequest>();
            request.ProjectId = projectId;
            return await _httpHelper.SendRequest(request, $"{ControllerName}/GetChangeOrderListForProject");
        }

        public async Task<string> GetChangeOrderDetails(int changeOrderId)
        {
            var request = _httpHelper.GetBaseRequest<ChangeOrderDetailsRequest>();
            request.ChangeOrderId = changeOrderId;
            return await _httpHelper.SendRequest(request, $"{ControllerName}/GetChangeOrderDetails");
        }
    
        /// <summary>
        /// This sends the same request shape as GetChangeOrderDetails, and only the endpoint
        /// differs. Any difference in the returned details therefore comes from the server action.
        /// </summary>
        public async Task<string> GetChangeOrderDetailsForNoViewFinancialUsers(int changeOrderId)
        {
            var request = _httpHelper.GetBaseRequest<ChangeOrderDetailsRequest>();
            request.ChangeOrderId = changeOrderId;
            return await _httpHelper.SendRequest(request, $"{ControllerName}/GetChangeOrderDetailsForNoViewFinancialUsers");
        }
        /// <summary>
        /// Unlike the two details reads above, this one also sends the project id. It gets a typed
        /// ChangeOrderDetailsResponse back instead of a string.
        /// </summary>
        public async Task<ChangeOrderDetailsResponse> GetChangeOrderDetailsForAddEdit(int changeOrderId, int projectId)
        {
            var request = _httpHelper.GetBaseRequest<ChangeOrderDetailsRequest>();
            request.ChangeOrderId = changeOrderId;
            request.ProjectId = projectId;
            return await _httpHelper.SendRequest<ChangeOrderDetailsResponse, ChangeOrderDetailsRequest>(request, $"{ControllerName}/GetChangeOrderDetailsForAddEdit");
        }
        /// <summary>
        /// The decline reason is passed through exactly as given, with no length or empty check
        /// here. The outcome comes back in the OperationResult.
        /// </summary>
        public async Task<OperationResult> DeclineChangeOrderAsync(int changeOrderId, int projectId, string declineReason)
        {
            var request = _httpHelper.GetBaseRequest<DeclineChangeOrderRequest>();
            request.ChangeOrderId = changeOrderId;
            request.DeclineReason = declineReason;
            request.ProjectId = projectId;
            return await _httpHelper.SendRequest<OperationResult, DeclineChangeOrderRequest>(request, $"{ControllerName}/DeclineChangeOrder");
        }
        /// <summary>
        /// signatureFileContent is placed on the request unchanged, and no encoding or validation
        /// happens in this layer.
        /// </summary>
        public async Task<OperationResult> ApproveChangeOrderAsync(int changeOrderId, int projectId, string signatureFileContent)
        {
            var request = _httpHelper.GetBaseRequest<ApproveChangeOrderRequest>();
            request.ChangeOrderId = changeOrderId;
            request.SignatureFileContent = signatureFileContent;
            request.ProjectId = projectId;
            return await _httpHelper.SendRequest<OperationResult, ApproveChangeOrderRequest>(request, $"{ControllerName}/ApproveChangeOrder");
        }
        /// <summary>
        /// Both ids are sent, so the server receives the project context along with the change
        /// order to delete.
        /// </summary>
        public async Task<OperationResult> DeleteChangeOrderAsync(int changeOrderId, int projectId)
        {
            var request = _httpHelper.GetBaseRequest<DeleteChangeOrderRequest>();
            request.ChangeOrderId = changeOrderId;
            request.ProjectId = projectId;

            return await _httpHelper.SendRequest<OperationResult, DeleteChangeOrderRequest>(request, $"{ControllerName}/DeleteChangeOrder");
        }

        /// <summary>
        /// This returns the server's reply as a raw string, like the other untyped reads in this
        /// class.
        /// </summary>
        public async Task<string> GetAssignableUsersForChangeOrderApprovals(int projectId)
        {
            var request = _httpHelper.GetBaseRequest<AssignableUsersForChangeOrderApprovalsRequest>();
            request.ProjectId = projectId;
           
            return await _httpHelper.SendRequest(request, $"{ControllerName}/GetAssignableUsersForChangeOrderApprovals");
        }
        /// <summary>
        /// The update can carry file attachments, so it goes through SendRequestWithMaxTimeOut
        /// rather than the default timeout.
        /// </summary>
        public async Task<OperationResult> UpdateChangeOrder(int projectId, Entities.Responses.Projects.ChangeOrders.ChangeOrderDetails changeOrderDetails, List<Entities.Responses.Comments.FileAttachment> fileAttachmentToSave, bool shouldReleaseChangeOrder)
        {
            var request = _httpHelper.GetBaseRequest<UpdateChangeOrderRequest>();
            request.ProjectId = projectId;
            request.ChangeOrderDetails = changeOrderDetails;
            request.ShouldReleaseChangeOrder = shouldReleaseChangeOrder;
            request.FileAttachmentList = fileAttachmentToSave;

            return await _httpHelper.SendRequestWithMaxTimeOut<OperationResult, UpdateChangeOrderRequest>(request, $"{ControllerName}/UpdateChangeOrder");
        }

        /// <summary>
        /// The ids in lineItemsToDelete travel as SelectionItemIdList. The two flags are sent
        /// independently, so any combination of clearing choices and deleting selection items
        /// reaches the server unchanged.
        /// </summary>
        public async Task<OperationResult> ClearChoiceAndDeleteChangeOrderLineItems(int projectId, int changeOrderId, List<int> lineItemsToDelete, bool shouldClearLineItemChoices, bool shouldDeleteSelectionItems)
        {
            var request = _httpHelper.GetBaseRequest<ClearChoiceAndDeleteChangeOrderLineItemsRequest>();
            request.ProjectId = projectId;
            request.ChangeOrderId = changeOrderId;
            request.ShouldClearLineItemChoices = shouldClearLineItemChoices;
            request.ShouldDeleteSelectionItems = shouldDeleteSelectionItems;
            request.SelectionItemIdList = lineItemsToDelete;

            return await _httpHelper.SendRequest<OperationResult, ClearChoiceAndDeleteChangeOrderLineItemsRequest>(request, $"{ControllerName}/ClearChoiceAndDeleteChangeOrderLineItems");
        }
    }
}
