/*
 * Lists the partners assignable to a project, with a flag for including inactive users.
 */
namespace SyreRa.Core.Entities.Requests.Projects
{
    public class ProjectAssignablePartnerListRequest : BaseRequest
    {
        public int ProjectId { get; set; }
        public bool IncludeInactiveUsers { get; set; }
    }
}
