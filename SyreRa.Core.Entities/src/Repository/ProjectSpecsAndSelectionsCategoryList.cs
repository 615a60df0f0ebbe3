using System.Collections.Generic;
using SyreRa.Core.Entities.Responses.Projects.SpecsAndSelections;

namespace SyreRa.Core.Entities.Repository
{
    /// <summary>
    /// A project's specs and selections categories kept in memory.
    /// </summary>
    public class ProjectSpecsAndSelectionsCategoryList : GenericProjectRepositoryResponse<List<SpecAndSelectionCategory>>
    {
    }
}
