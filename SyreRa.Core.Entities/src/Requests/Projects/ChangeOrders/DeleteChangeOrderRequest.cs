/*
 * Identifies the change order to delete by its own id and its project's id.
 */
namespace SyreRa.Core.Entities.Requests.Projects.ChangeOrders
{
    public class DeleteChangeOrderRequest : BaseRequest
    {
        public int ChangeOrderId { get; set; }
        public int ProjectId { get; set; }
    }
}
