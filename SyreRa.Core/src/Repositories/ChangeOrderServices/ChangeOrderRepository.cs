/*
 * Fetches change-order data for a project or for a single change order by wrapping each service
 * call in a DocumentBase and handing it to the data storage service, then turning the raw content
 * it returns into a typed response. Each public method builds a document with an id from
 * ChangeOrderRepositoryConstants, a key and a RetrievalTask that calls the matching private
 * Internal method, and the storage service decides whether to run that task. The Internal methods
 * are the only place the change-orders service is called. Each of them replaces a result that
 * IsNull() reports as null with an empty string.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Constants.Repository;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Repositories.ChangeOrderServices;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Repository;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Entities.Responses.Projects.ChangeOrders;
using SyreRa.Core.Entities.Extensions;

namespace SyreRa.Core.Repositories.ChangeOrderServices
{
    public class ChangeOrderRepository : BaseServiceRepository, IChangeOrderRepository
    {
        private readonly IDataStorageServices _dataStorageServices;
        private readonly IChangeOrdersService _changeOrdersService;

        public ChangeOrderRepository(IChangeOrdersService service, IDataStorageServices dataStorageServices)
        {
            _changeOrdersService = service;
            _dataStorageServices = dataStorageServices;
        }

        /// <summary>
        /// The caller's two flags go straight to Retrieve. The other public methods here always
        /// pass true and false instead.
        /// </summary>
        public async Task<ChangeOrderListResponse> GetChangeOrderListForProject(int projectId, bool shouldFetchFromService, bool shouldReturnLocalDataFirst)
        {
            // RetrievalTask is only a delegate here, so the service is not called until the
            // storage service invokes it.
            var baseDocument = new DocumentBase()
            {
                DocumentId = ChangeOrderRepositoryConstants.GetProjectChangeOrderListDocumentId(projectId),
                RetrievalTask = async () => await GetChangeOrderListForProjectInternal(projectId),
                DocumentKey = "ChangeOrderList"
            };

            var repositoryResponse = await _dataStorageServices.Retrieve(baseDocument, shouldFetchFromService, shouldReturnLocalDataFirst);
            // Whether the content came from local storage or from the retrieval task, it arrives
            // as raw content and is deserialized the same way.
            return DeserializeRawContent<ChangeOrderListResponse>(repositoryResponse.RawContent);
        }

        public async Task<List<AssignableUser>> GetAssignableUsersForChangeOrderApprovals(int projectId)
        {
            var baseDocument = new DocumentBase()
            {
                DocumentId = ChangeOrderRepositoryConstants.GetProjectChangeOrderApprovalsDocumentId(projectId),
                RetrievalTask = async () => await GetAssignableUsersForChangeOrderApprovalsInternal(projectId),
                DocumentKey = "ChangeOrderApprovalUsers"
            };

            var repositoryResponse = await _dataStorageServices.Retrieve(baseDocument, true, false);
            return DeserializeRawContent<List<AssignableUser>>(repositoryResponse.RawContent);
        }

        public async Task<ChangeOrderDetailsResponse> GetChangeOrderDetails(int changeOrderId)
        {
            var baseDocument = new DocumentBase()
            {
                DocumentId = ChangeOrderRepositoryConstants.GetChangeOrderDetailsDocument(changeOrderId),
                RetrievalTask = async () => await GetChangeOrderDetailsInternal(changeOrderId),
                DocumentKey = "ChangeOrderDetails"
            };

            var repositoryResponse = await _dataStorageServices.Retrieve(baseDocument, true, false);
            return DeserializeRawContent<ChangeOrderDetailsResponse>(repositoryResponse.RawContent);
        }

        /// <summary>
        /// Uses the same DocumentId as GetChangeOrderDetails for the same changeOrderId. The two
        /// differ only in DocumentKey and in which service method the retrieval task calls.
        /// </summary>
        public async Task<ChangeOrderDetailsResponse> GetChangeOrderDetailsForNoViewFinancialUsers(int changeOrderId)
        {
            var baseDocument = new DocumentBase()
            {
                DocumentId = ChangeOrderRepositoryConstants.GetChangeOrderDetailsDocument(changeOrderId),
                RetrievalTask = async () => await GetChangeOrderDetailsForNoViewFinancialUsersInternal(changeOrderId),
                DocumentKey = "NoViewFinancialChangeOrderDetails"
            };

            var repositoryResponse = await _dataStorageServices.Retrieve(baseDocument, true, false);
            return DeserializeRawContent<ChangeOrderDetailsResponse>(repositoryResponse.RawContent);
        }

        /// <summary>
        /// Returns the service's string unparsed, so deserialization happens later in the public
        /// method. An empty string is returned in place of a result that IsNull() reports as null.
        /// </summary>
        private async Task<string> GetChangeOrderListForProjectInternal(int projectId)
        {
            var changeOrders = await _changeOrdersService.GetChangeOrderListForProject(projectId);
            return changeOrders.IsNull() ? string.Empty : changeOrders;
        }
        private async Task<string> GetAssignableUsersForChangeOrderApprovalsInternal(int projectId)
        {
            var approvalsUsers = await _changeOrdersService.GetAssignableUsersForChangeOrderApprovals(projectId);
            return approvalsUsers.IsNull() ? string.Empty : approvalsUsers;
        }

        private async Task<string> GetChangeOrderDetailsInternal(int changeOrderId)
        {
            var approvalsUsers = await _changeOrdersService.GetChangeOrderDetails(changeOrderId);
            return approvalsUsers.IsNull() ? string.Empty : approvalsUsers;
        }
        private async Task<string> GetChangeOrderDetailsForNoViewFinancialUsersInternal(int changeOrderId)
        {
            var approvalsUsers = await _changeOrdersService.GetChangeOrderDetailsForNoViewFinancialUsers(changeOrderId);
            return approvalsUsers.IsNull() ? string.Empty : approvalsUsers;
        }
    }
}
