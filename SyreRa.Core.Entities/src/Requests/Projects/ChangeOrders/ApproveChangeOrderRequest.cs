/*
 * Approves one change order in a project, carrying the signature file content as a string.
 */
namespace SyreRa.Core.Entities.Requests.Projects.ChangeOrders
{
    public class ApproveChangeOrderRequest : BaseRequest
    {
        public int ChangeOrderId { get; set; }
        public int ProjectId { get; set; }
        public string SignatureFileContent { get; set; }
    }
}
