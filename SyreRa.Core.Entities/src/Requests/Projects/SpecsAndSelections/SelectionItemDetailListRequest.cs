using System.Collections.Generic;

namespace SyreRa.Core.Entities.Requests.Projects.SpecsAndSelections
{
    /// <summary>
    /// Asks for full details of several selections in one project.
    /// </summary>
    public class SelectionItemDetailListRequest : ProjectBaseRequest
    {
        public List<int> SelectionIdList { get; set; }
    }
}
