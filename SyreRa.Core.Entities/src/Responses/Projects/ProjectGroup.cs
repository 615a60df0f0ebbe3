/*
 * A contractor's project group: its id and name.
 */
namespace SyreRa.Core.Entities.Responses.Projects
{
    public class ProjectGroup
    {
        public int ContractorProjectGroupId { get; set; }

        public string ProjectGroupName { get; set; }
    }
}
