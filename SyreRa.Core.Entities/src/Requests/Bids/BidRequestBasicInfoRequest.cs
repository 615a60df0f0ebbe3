using System.Collections.Generic;
using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Entities.Requests.Bids
{
    /// <summary>
    /// Lists a project's bid requests in the given statuses.
    /// </summary>
    public class BidRequestBasicInfoRequest : BaseRequest
    {
        public int ProjectId { get; set; }
        public List<BidRequestStatus> BidRequestStatusList { get; set; }
    }
}
