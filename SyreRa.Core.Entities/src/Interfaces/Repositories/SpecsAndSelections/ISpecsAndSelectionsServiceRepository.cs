/*
 * Declares one asynchronous read of a project's spec and selection categories as a list, passing a
 * secondsToRefresh value with the project id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using SyreRa.Core.Entities.Responses.Projects.SpecsAndSelections;

namespace SyreRa.Core.Entities.Interfaces.Repositories.SpecsAndSelections
{
    public interface ISpecsAndSelectionsServiceRepository
    {
        Task<List<SpecAndSelectionCategory>> GetProjectSpecsAndSelectionCategories(int projectId, int secondsToRefresh);
    }
}
