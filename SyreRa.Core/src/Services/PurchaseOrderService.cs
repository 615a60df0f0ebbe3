/*
 * Client for listing, reading, changing the status of, deleting and updating purchase orders, all
 * sent through the injected IHttpHelper to the "Financials" controller. Each method fills a typed
 * request from GetBaseRequest and awaits SendRequest. The status update first checks the target
 * status locally and throws for statuses it does not send. Calls carry values such as
 * lastUpdatedDate or the notification-recipient flag to the server, but no state is kept between
 * calls.
 */
using System;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Interfaces.Http;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Requests.Projects.PurchaseOrders;
using SyreRa.Core.Entities.Responses.Projects.PurchaseOrders;

namespace SyreRa.Core.Services
{
    public class PurchaseOrderService : ServiceBase, IPurchaseOrderService
    {
        /// <summary>
        /// Assigned only in the constructor, and shared by every method for building and sending
        /// requests.
        /// </summary>
        private IHttpHelper _httpHelper;

        public PurchaseOrderService(IHttpHelper httpHelper)
        {
            _httpHelper = httpHelper;
        }

        /// <summary>
        /// Same controller as ProjectFinancialsService, so routes read
        /// "Financials/GetPurchaseOrderList" and so on.
        /// </summary>
        protected override string ControllerName => "Financials";

        public async Task<PurchaseOrderListResponse> GetPurchaseOrderListAsync(int projectId,
            PurchaseOrderStatusType purchaseOrderStatus, PurchaseOrderVarianceType varianceType,
            int contractorPartnerID)
        {
            var request = _httpHelper.GetBaseRequest<PurchaseOrdersListRequest>();

            // Status and variance filters, project ID and partner ID are passed straight through
            // from the arguments.
            request.PurchaseOrderStatusType = purchaseOrderStatus;
            request.PurchaseOrderVariance = varianceType;
            request.ProjectId = projectId;
            request.ContractorPartnerID = contractorPartnerID;
            // Always set to true here, so no caller of this method can turn off draft orders with
            // negative line-item amounts.
            request.CanViewDraftPurchaseOrdersWithNegativeLineItemAmounts = true;

            return
                await
                    _httpHelper.SendRequest<PurchaseOrderListResponse, PurchaseOrdersListRequest>(request,
                        $"{ControllerName}/GetPurchaseOrderList");
        }

        public async Task<PurchaseOrderDetailsResponse> GetPurchaseOrderDetailsAsync(int purchaseOrderId)
        {
            var request = _httpHelper.GetBaseRequest<PurchaseOrderDetailsRequest>();
            request.PurchaseOrderId = purchaseOrderId;
            return
                await
                    _httpHelper
                        .SendRequest<PurchaseOrderDetailsResponse, PurchaseOrderDetailsRequest>(request,
                            $"{ControllerName}/GetPurchaseOrderDetails", true);
        }

        /// <summary>
        /// Only ChangesRequested, Draft, Accepted and Voided are sent; lastUpdatedDate goes with the
        /// request to the server.
        /// </summary>
        public async Task<UpdatePurchaseOrderResponse> UpdatePurchaseOrderStatusAsync(int purchaseOrderId,
            PurchaseOrderStatusType purchaseOrderStatusType, DateTime lastUpdatedDate)
        {
            var request = _httpHelper.GetBaseRequest<UpdatePurchaseOrderStatusRequest>();
            request.PurchaseOrderId = purchaseOrderId;
            request.PurchaseOrderUpdatedStatusType = purchaseOrderStatusType;
            request.LastUpdatedDate = lastUpdatedDate;
            // The request is built and filled before this check, so GetBaseRequest still runs for
            // a rejected status. Because the method is async, the exception below is stored in the
            // returned Task and surfaces when it is awaited.
            if (purchaseOrderStatusType == PurchaseOrderStatusType.ChangesRequested ||
                purchaseOrderStatusType == PurchaseOrderStatusType.Draft ||
                purchaseOrderStatusType == PurchaseOrderStatusType.Accepted ||
                purchaseOrderStatusType == PurchaseOrderStatusType.Voided)
                return
                    await
                        _httpHelper
                            .SendRequest<UpdatePurchaseOrderResponse, UpdatePurchaseOrderStatusRequest>(request,
                                $"{ControllerName}/UpdatePurchaseOrderStatus");
            // Any other status, which no caller sends, throws NotSupportedException without sending
            // a request.
            throw new NotSupportedException();
        }

        public async Task<DeletePurchaseOrderResponse> DeletePurchaseOrderAsync(int purchaseOrderId,
            bool moveFilesToProject)
        {
            var request = _httpHelper.GetBaseRequest<DeletePurchaseOrderRequest>();
            request.PurchaseOrderId = purchaseOrderId;
            // The flag is passed through unchanged; this method does nothing with the files
            // itself.
            request.MoveFilesToProject = moveFilesToProject;
            return
                await
                    _httpHelper
                        .SendRequest<DeletePurchaseOrderResponse, DeletePurchaseOrderRequest>(request,
                            $"{ControllerName}/DeletePurchaseOrder");
        }

        public async Task<UpdatePurchaseOrderResponse> UpdatePurchaseOrderAsync(PurchaseOrderDetails purchaseOrder,
            bool canUpdateNotificationRecipients)
        {
            var request = _httpHelper.GetBaseRequest<UpdatePurchaseOrderRequest>();
            request.PurchaseOrderData = purchaseOrder;
            request.CanUpdateNotificationRecipients = canUpdateNotificationRecipients;
            // The route carries an "a/" prefix, "a/Financials/UpdatePurchaseOrder", unlike the
            // other routes in this class.
            return
                await
                    _httpHelper.SendRequest<UpdatePurchaseOrderResponse, UpdatePurchaseOrderRequest>(request,
                        $"a/{ControllerName}/UpdatePurchaseOrder");
        }
    }
}
