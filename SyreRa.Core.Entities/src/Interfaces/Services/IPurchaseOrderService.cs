/*
 * Declares purchase order list, detail, status update, full update and delete calls. The list
 * filters by status and, optionally, by variance type and contractor partner id, which default to
 * PurchaseOrderVarianceType.NotSpecified and GlobalAppConstants.DefaultNoIdValue.
 */
using System;
using System.Threading.Tasks;

using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Projects.PurchaseOrders;

namespace SyreRa.Core.Entities.Interfaces.Services
{
    public interface IPurchaseOrderService
    {
        Task<PurchaseOrderListResponse> GetPurchaseOrderListAsync(int projectId, PurchaseOrderStatusType purchaseOrderStatus,
            PurchaseOrderVarianceType varianceType = PurchaseOrderVarianceType.NotSpecified, int contractorPartnerID = GlobalAppConstants.DefaultNoIdValue);
        Task<PurchaseOrderDetailsResponse> GetPurchaseOrderDetailsAsync(int purchaseOrderId);
        /// <summary>
        /// The status update sends the order's last updated date along with the new status.
        /// </summary>
        Task<UpdatePurchaseOrderResponse> UpdatePurchaseOrderStatusAsync(
            int purchaseOrderId, PurchaseOrderStatusType purchaseOrderStatusType, DateTime lastUpdatedDate);
        Task<UpdatePurchaseOrderResponse> UpdatePurchaseOrderAsync(PurchaseOrderDetails purchaseOrder, bool canUpdateNotificationRecipients);
        /// <summary>
        /// moveFilesToProject is passed with the order id in the same delete call.
        /// </summary>
        Task<DeletePurchaseOrderResponse> DeletePurchaseOrderAsync(int purchaseOrderId, bool moveFilesToProject);
    }
}
