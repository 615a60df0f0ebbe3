/*
 * Request for one purchase order's details, keyed by its id.
 */
namespace SyreRa.Core.Entities.Requests.Projects.PurchaseOrders
{
    public class PurchaseOrderDetailsRequest : BaseRequest
    {
        public int PurchaseOrderId { get; set; }
    }
}
