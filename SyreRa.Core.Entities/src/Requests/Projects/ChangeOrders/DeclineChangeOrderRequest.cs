/*
 * Declines one change order of a project, with the reason given as free text.
 */
namespace SyreRa.Core.Entities.Requests.Projects.ChangeOrders
{
    public class DeclineChangeOrderRequest : BaseRequest
    {
        public int ChangeOrderId { get; set; }
        public int ProjectId { get; set; }
        public string DeclineReason { get; set; }
    }
}
