/*
 * Asks for status info on several projects, given as a list of ids.
 */
using System.Collections.Generic;

namespace SyreRa.Core.Entities.Requests.Projects
{
    public class ProjectsStatusInfoRequest : BaseRequest
    {
        public List<int> ProjectIdList { get; set; }
    }
}
