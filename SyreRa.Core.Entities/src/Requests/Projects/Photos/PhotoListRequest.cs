/*
 * Pages through a project's photos for one label, using page number and page size.
 */
namespace SyreRa.Core.Entities.Requests.Projects.Photos
{
    public class PhotoListRequest : BaseRequest
    {
        public int ProjectId { get; set; }
        public int LabelOid { get; set; }
        public int PageNumber { get; set; }
        public int PageSize { get; set; }
    }
}
