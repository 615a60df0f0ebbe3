/*
 * Declares a read of a project's budgeted hours against actuals and an update of one
 * BudgetHourDetails entry, which reports an OperationResult.
 */
using System.Threading.Tasks;

using SyreRa.Core.Entities.Responses;
using SyreRa.Core.Entities.Responses.Projects.Hours;

namespace SyreRa.Core.Entities.Interfaces.Services
{
    public interface IBudgetedHoursService
    {
        Task<BudgetHoursToActualsResponse> GetBudgetHoursToActualsAsync(int projectId);
        Task<OperationResult> UpdateBudgetHourAsync(BudgetHourDetails budgetHour, int projectId);
    }
}
