/*
 * Takes ProjectId from ProjectBaseRequest and adds the change order id.
 */
namespace SyreRa.Core.Entities.Requests.Projects.ChangeOrders
{
    public class ChangeOrderDetailsRequest : ProjectBaseRequest
    {
        public int ChangeOrderId { get; set; }
    }
}
