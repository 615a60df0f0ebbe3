/*
 * Sends the app type, OS type and current version code as plain integers.
 */
namespace SyreRa.Core.Entities.Requests
{
    public class VersionRequest : BaseRequest
    {
        public int AppType { get; set; }
        public int OSType { get; set; }
        public int CurrentVersionCode { get; set; }
    }
}
