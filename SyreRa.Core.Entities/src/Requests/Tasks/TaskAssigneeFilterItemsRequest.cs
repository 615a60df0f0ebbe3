/*
 * Adds nothing to the inherited contractor and current-user fields.
 */
namespace SyreRa.Core.Entities.Requests.Tasks
{
    public class TaskAssigneeFilterItemsRequest : BaseRequest { }
}
