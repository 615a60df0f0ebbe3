/*
 * Client for project financial endpoints under the "Financials" controller. Each method gets a
 * base request from the injected IHttpHelper, sets project and item fields, awaits SendRequest and
 * returns the typed result. The helper is the only shared state, so the methods can be called in
 * any order.
 */
using SyreRa.Core.Entities.Interfaces.Http;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Requests.Projects;
using SyreRa.Core.Entities.Requests.Projects.Financials;
using SyreRa.Core.Entities.Responses;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Entities.Responses.Projects.Financials;
using System;
using System.Threading.Tasks;

namespace SyreRa.Core.Services
{
    public class ProjectFinancialsService : ServiceBase, IProjectFinancialsService
    {
        private readonly IHttpHelper _httpHelper;

        public ProjectFinancialsService(IHttpHelper httpHelper)
        {
            _httpHelper = httpHelper;
        }
        /// <summary>
        /// Routes built here become "Financials/..."; the financials-info call adds its own prefix.
        /// </summary>
        protected override string ControllerName => "Financials";


        public async Task<ProjectFinancialsSummaryBudgetData> GetProjectFinancialsSummaryBudgetData(int projectId)
        {
            var request = _httpHelper.GetBaseRequest<ProjectFinancialsSummaryRequest>();
            request.ProjectId = projectId;
            // The "a/" prefix gives "a/Financials/GetProjectFinancialsInfo", and the action name
            // differs from the method name.
            return
                await
                    _httpHelper.SendRequest<ProjectFinancialsSummaryBudgetData, ProjectFinancialsSummaryRequest>(request,
                    $"a/{ControllerName}/GetProjectFinancialsInfo");
        }

        /// <summary>
        /// Sends the whole line item together with the project ID and returns an OperationResult
        /// rather than the updated item.
        /// </summary>
        public async Task<OperationResult> UpdateBudgetLineItem(AccountingCodeBudgetLineItem accItem, int projectId)
        {
            var request = _httpHelper.GetBaseRequest<UpdateBudgetLineItemRequest>();
            request.AccoundingCodeBudgetItem = accItem;
            request.ProjectId = projectId;
            return
                await
                    _httpHelper.SendRequest<OperationResult, UpdateBudgetLineItemRequest>(request,
                    $"{ControllerName}/UpdateProjectBudgetLineItem");
        }

        public async Task<BudgetActualsResponseData> GetBudgetActuals(int projectId, int accountingCodeId)
        {
            var request = _httpHelper.GetBaseRequest<BudgetActualsRequest>();
            request.AccountingCodeId = accountingCodeId;
            request.ProjectId = projectId;
            // The route comes from nameof, "Financials/GetBudgetActuals", so renaming the method
            // changes the endpoint.
            return
                await
                _httpHelper.SendRequest<BudgetActualsResponseData, BudgetActualsRequest>(request,
                $"{ControllerName}/{nameof(GetBudgetActuals)}");
        }

        public async Task<ProjectEstimateInfoResponse> GetProjectEstimateInfo(int projectId)
        {
            // Uses the general ProjectBaseRequest because ProjectId is the only field this call
            // sets.
            var request = _httpHelper.GetBaseRequest<ProjectBaseRequest>();
            request.ProjectId = projectId;
            return
                await
                _httpHelper.SendRequest<ProjectEstimateInfoResponse, ProjectBaseRequest>(request,
                $"{ControllerName}/{nameof(GetProjectEstimateInfo)}");
        }
    }
}
