/*
 * Request scoping a conversation lookup to one project by ProjectId.
 */
namespace SyreRa.Core.Entities.Requests.Conversations
{
    public class ProjectConversationRequest : BaseRequest
    {
        public int ProjectId { get; set; }
    }
}
