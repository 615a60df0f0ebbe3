/*
 * Declares reads of a project's budget summary, per-accounting-code actuals and estimate info,
 * plus an update of one budget line item. GetProjectEstimateInfo returns the same type as the
 * repository method that also takes secondsToRefresh.
 */
using System.Threading.Tasks;

using SyreRa.Core.Entities.Responses;
using SyreRa.Core.Entities.Responses.Projects.Financials;

namespace SyreRa.Core.Entities.Interfaces.Services
{
    public interface IProjectFinancialsService
    {
        Task<ProjectFinancialsSummaryBudgetData> GetProjectFinancialsSummaryBudgetData(int projectId);
        Task<OperationResult> UpdateBudgetLineItem(AccountingCodeBudgetLineItem accItem, int projectId);
        Task<BudgetActualsResponseData> GetBudgetActuals(int projectId, int accountingCodeId);
        Task<ProjectEstimateInfoResponse> GetProjectEstimateInfo(int projectId);
    }
}
