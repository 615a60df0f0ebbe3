/*
 * Carries updated purchase order data and whether its notification recipients may be updated as
 * well.
 */
using SyreRa.Core.Entities.Responses.Projects.PurchaseOrders;

namespace SyreRa.Core.Entities.Requests.Projects.PurchaseOrders
{
    public class UpdatePurchaseOrderRequest : BaseRequest
    {
        public PurchaseOrderDetails PurchaseOrderData { get; set; }
        public bool CanUpdateNotificationRecipients { get; set; }
    }
}
