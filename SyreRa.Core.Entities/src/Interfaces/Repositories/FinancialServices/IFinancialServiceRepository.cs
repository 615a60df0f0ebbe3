/*
 * Declares one asynchronous lookup of a project's estimate info by project id, with a
 * secondsToRefresh value passed along to the implementation.
 */
using System.Threading.Tasks;

using SyreRa.Core.Entities.Responses.Projects.Financials;

namespace SyreRa.Core.Entities.Interfaces.Repositories.FinancialServices
{
    public interface IFinancialServiceRepository
    {
        Task<ProjectEstimateInfoResponse> GetProjectEstimateInfo(int projectId, int secondsToRefresh);
    }
}
