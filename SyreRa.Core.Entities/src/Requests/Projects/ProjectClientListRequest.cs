/*
 * Request for the clients of one project, keyed by ProjectId.
 */
using Newtonsoft.Json;

namespace SyreRa.Core.Entities.Requests.Projects
{
    public class ProjectClientListRequest : BaseRequest
    {
        public int ProjectId { get; set; }
    }
}
