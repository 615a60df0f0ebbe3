/*
 * Request for photo labels, keyed by ProjectOid rather than ProjectId.
 */
namespace SyreRa.Core.Entities.Requests.Projects.Shared
{
    public class PhotoLabelsRequest : BaseRequest
    {
        public int ProjectOid { get; set; }
    }
}
