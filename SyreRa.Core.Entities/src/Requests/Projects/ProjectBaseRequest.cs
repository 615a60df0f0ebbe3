/*
 * Adds ProjectId to BaseRequest; several project-scoped requests derive from it.
 */
namespace SyreRa.Core.Entities.Requests.Projects
{
    public class ProjectBaseRequest : BaseRequest
    {
        public int ProjectId { get; set; }
    }
}
