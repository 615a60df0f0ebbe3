/*
 * Thin client for the budgeted-hours endpoints. Each method takes a base request from the HTTP
 * helper, fills in the project id and any payload, posts it to the BudgetedHours controller and
 * returns the deserialized response.
 */
using System.Threading.Tasks;
using SyreRa.Core.Entities.Interfaces.Http;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Requests.Projects;
using SyreRa.Core.Entities.Requests.Projects.Hours;
using SyreRa.Core.Entities.Responses;
using SyreRa.Core.Entities.Responses.Projects.Hours;

namespace SyreRa.Core.Services
{
    public class BudgetedHoursService : ServiceBase, IBudgetedHoursService
    {
        private readonly IHttpHelper _httpHelper;

        public BudgetedHoursService(IHttpHelper httpHelper)
        {
            _httpHelper = httpHelper;
        }

        protected override string ControllerName => "BudgetedHours";

        public async Task<BudgetHoursToActualsResponse> GetBudgetHoursToActualsAsync(int projectId)
        {
            var request = _httpHelper.GetBaseRequest<ProjectBaseRequest>();
            request.ProjectId = projectId;
            // Whatever the helper yields is returned with no checks on the response.
            return await _httpHelper.SendRequest<BudgetHoursToActualsResponse, ProjectBaseRequest>(request,
                $"{ControllerName}/GetBudgetHoursToActuals", true);
        }

        public async Task<OperationResult> UpdateBudgetHourAsync(BudgetHourDetails budgetHour, int projectId)
        {
            // The budget hour and project id travel together in one request. The server's
            // OperationResult is returned unchanged, so callers must inspect it for validation
            // errors.
            var request = _httpHelper.GetBaseRequest<UpdateBudgetHourRequest>();
            request.BudgetHour = budgetHour;
            request.ProjectId = projectId;
            return await _httpHelper.SendRequest<OperationResult, UpdateBudgetHourRequest>(request,
                $"{ControllerName}/UpdateBudgetHour", true);
        }
    }
}
