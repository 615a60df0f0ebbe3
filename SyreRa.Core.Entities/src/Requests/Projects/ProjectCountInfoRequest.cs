/*
 * Request for count information about one project, keyed by ProjectId.
 */
namespace SyreRa.Core.Entities.Requests.Projects
{
    public class ProjectCountInfoRequest : BaseRequest
    {
        public int ProjectId { get; set; }
    }
}
