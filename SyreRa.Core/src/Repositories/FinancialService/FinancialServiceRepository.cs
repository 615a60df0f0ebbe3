/*
 * Caches the estimate info for one project from the financials service. It serves that entry until
 * a different project is requested or NeedsToRefresh reports that the secondsToRefresh window has
 * passed.
 */
using System;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Interfaces.Repositories.FinancialServices;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Repository;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Entities.Responses.Projects.Financials;
using SyreRa.Core.Entities.Extensions;

namespace SyreRa.Core.Repositories.FinancialService
{
    public class FinancialServiceRepository : BaseServiceRepository, IFinancialServiceRepository
    {
        private readonly IProjectFinancialsService _financialsService;
        
        /// <summary>
        /// Only one project's entry is held at a time, so alternating between two projects fetches
        /// again on every call.
        /// </summary>
        private GenericProjectRepositoryResponse<ProjectEstimateInfoResponse> _projectEstimateInfo;

        public FinancialServiceRepository(IProjectFinancialsService financialService)
        {
            _financialsService = financialService;
        }

        public async Task<ProjectEstimateInfoResponse> GetProjectEstimateInfo(int projectId, int secondsToRefresh)
        {
            // A missing entry short-circuits the || chain, so the ProjectId and LastRefreshTime
            // reads after it happen only once an entry exists.
            if (_projectEstimateInfo.IsNull() || _projectEstimateInfo.ProjectId != projectId || NeedsToRefresh(_projectEstimateInfo.LastRefreshTime, secondsToRefresh))
            {
                await BuildProjectEstimateRepository(projectId);
            }
            return _projectEstimateInfo.Result;
        }
        
        private async Task BuildProjectEstimateRepository(int projectId)
        {
            var service = await _financialsService.GetProjectEstimateInfo(projectId);
            // The timestamp is taken after the service call returns, so the refresh window runs
            // from when the data arrived.
            _projectEstimateInfo = new GenericProjectRepositoryResponse<ProjectEstimateInfoResponse>() { ProjectId = projectId, Result = service, LastRefreshTime = DateTime.UtcNow };
        }
    }
}
