/*
 * Request keyed by ProjectId for the users assignable to change order approvals.
 */
namespace SyreRa.Core.Entities.Requests.Projects
{
    public class AssignableUsersForChangeOrderApprovalsRequest : BaseRequest
    {
        public int ProjectId { get; set; }
    }
}
