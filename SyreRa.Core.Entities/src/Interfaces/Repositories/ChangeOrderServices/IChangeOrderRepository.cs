using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Entities.Responses.Projects.ChangeOrders;

using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyreRa.Core.Entities.Interfaces.Repositories.ChangeOrderServices
{
    /// <summary>
    /// Represents a repository object that is used for all tasks assciated with Change Orders.
    /// </summary>
    public interface IChangeOrderRepository
    {
        /// <summary>
        /// Gets the change order list for project asynchronously.
        /// </summary>
        /// <param name="shouldFetchFromService">
        /// If false, this will return whatever is there locally. Otherwise local data stored
        /// is updated via an API call
        /// </param>
        /// <param name="shouldReturnLocalDataFirst">
        /// If true, data stored locally will be returned first to the client who makes the
        /// call. client can additionaly specifiy to fetch from api, then which case data will be returned from api.
        /// </param>
        /// <returns>The change order list for project asynchronously.</returns>
        /// <param name="projectId">Project identifier.</param>
        Task<ChangeOrderListResponse> GetChangeOrderListForProject(int projectId, bool shouldFetchFromService, bool shouldReturnLocalDataFirst);

        /// <summary>
        /// Gets assignable users for change order approvals.
        /// </summary>
        /// <returns>The assignable users for change order approvals.</returns>
        /// <param name="projectId">Project id.(Required when GetProjectSpecific flag value is true)</param>
        Task<List<AssignableUser>> GetAssignableUsersForChangeOrderApprovals(int projectId);

        /// <summary>
        /// Gets the change order details asynchronous.
        /// </summary>
        /// <returns>The change order details asynchronous.</returns>
        /// <param name="changeOrderId">Change order identifier.</param>
        Task<ChangeOrderDetailsResponse> GetChangeOrderDetails(int changeOrderId);

        /// <summary>
        /// Gets the change order details asynchronous for users with no view financial permissions
        /// </summary>
        /// <returns>The change order details asynchronous for users with no view financial permissions.</returns>
        /// <param name="changeOrderId">Change order identifier.</param>
        Task<ChangeOrderDetailsResponse> GetChangeOrderDetailsForNoViewFinancialUsers(int changeOrderId);
    }
}
