/*
 * Request for basic info on one project's selection items.
 */
namespace SyreRa.Core.Entities.Requests.Projects
{
    public class SelectionItemBasicInfoListRequest : BaseRequest
    {
        public int ProjectId { get; set; }
    }
}
