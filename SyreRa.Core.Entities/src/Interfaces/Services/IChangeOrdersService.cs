/*
 * Declares change order reads and writes for a project. Most reads return a string rather than a
 * typed object, and GetChangeOrderDetailsForAddEdit is the only typed read. Every write returns an
 * OperationResult.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Requests.Comments;
using SyreRa.Core.Entities.Responses;
using SyreRa.Core.Entities.Responses.Comments;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Entities.Responses.Projects.ChangeOrders;

namespace SyreRa.Core.Entities.Interfaces.Services
{
    public interface IChangeOrdersService
    {
        Task<string> GetChangeOrderListForProject(int projectId);

        Task<string> GetChangeOrderDetails(int changeOrderId);

        Task<ChangeOrderDetailsResponse> GetChangeOrderDetailsForAddEdit(int changeOrderId, int projectId);

        Task<string> GetChangeOrderDetailsForNoViewFinancialUsers(int changeOrderId);

        Task<OperationResult> DeclineChangeOrderAsync(int changeOrderId, int projectId, string declineReason);

        /// <summary>
        /// The approval carries the signature file content as a string.
        /// </summary>
        Task<OperationResult> ApproveChangeOrderAsync(int changeOrderId, int projectId, string signatureFileContent);

        Task<OperationResult> DeleteChangeOrderAsync(int changeOrderId, int projectId);

        Task<string> GetAssignableUsersForChangeOrderApprovals(int projectId);

        /// <summary>
        /// shouldReleaseChangeOrder is sent with the details and the attachments to save in the
        /// same call.
        /// </summary>
        Task<OperationResult> UpdateChangeOrder(int projectId, ChangeOrderDetails changeOrderDetails,
            List<FileAttachment> fileAttachmentToSave, bool shouldReleaseChangeOrder);

        /// <summary>
        /// One call covers deleting the listed line items and, through the two flags, clearing line
        /// item choices and deleting selection items.
        /// </summary>
        Task<OperationResult> ClearChoiceAndDeleteChangeOrderLineItems(int projectId, int changeOrderId,
            List<int> lineItemsToDelete, bool shouldClearLineItemChoices, bool shouldDeleteSelectionItems);
    }
}
