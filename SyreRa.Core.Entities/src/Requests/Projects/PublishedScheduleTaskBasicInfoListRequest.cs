/*
 * Request for basic info on one project's published schedule tasks.
 */
namespace SyreRa.Core.Entities.Requests.Projects
{
    public class PublishedScheduleTaskBasicInfoListRequest : BaseRequest
    {
        public int ProjectId { get; set; }
    }
}
