/*
 * Deletes a purchase order, with a flag for moving its files to the project.
 */
namespace SyreRa.Core.Entities.Requests.Projects.PurchaseOrders
{
    public class DeletePurchaseOrderRequest : BaseRequest
    {
        public int PurchaseOrderId { get; set; }
        public bool MoveFilesToProject { get; set; }
    }
}
