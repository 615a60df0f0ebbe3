/*
 * Request for one project's change orders; declares its own ProjectId on top of BaseRequest.
 */
namespace SyreRa.Core.Entities.Requests.Projects.ChangeOrders
{
    public class ChangeOrderListRequest : BaseRequest
    {
        public int ProjectId { get; set; }
    }
}
