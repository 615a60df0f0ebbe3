/*
 * Wraps the server's SpecsAndSelections endpoints for a project. Every method gets a base request
 * from the HTTP helper, fills in the project id and its own fields, and sends it to ControllerName
 * plus an action name. It returns whatever the helper hands back. Nothing here catches errors, so
 * failures from the helper reach the caller. The two update methods build the same request but
 * post to different actions, and only UpdateSelectionItem uses the max-timeout send.
 */
using SyreRa.Core.Entities.Interfaces.Http;
using SyreRa.Core.Entities.Requests.Projects;
using SyreRa.Core.Entities.Requests.Projects.SpecsAndSelections;
using SyreRa.Core.Entities.Responses.Projects.SpecsAndSelections;
using SyreRa.Core.Entities.Interfaces.Services;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyreRa.Core.Services
{
    public class SpecsAndSelectionsService : ServiceBase, ISpecsAndSelectionsService
    {
        #region Fields

        private readonly IHttpHelper _httpHelper;

        #endregion

        #region Constructor (Dependency Injection)

        public SpecsAndSelectionsService(IHttpHelper httpHelper)
        {
            _httpHelper = httpHelper;
        }

        #endregion

        #region Implementations

        /// <summary>
        /// Prefix for every route below, for example "SpecsAndSelections/GetSelectionItemDetail".
        /// </summary>
        protected override string ControllerName => "SpecsAndSelections";

        public async Task<List<SpecAndSelectionCategory>> GetProjectSpecsAndSelectionCategories(int projectId)
        {
            var request = _httpHelper.GetBaseRequest<ProjectBaseRequest>();
            request.ProjectId = projectId;

            // No null or empty check here; whatever the helper returns is passed straight through.
            var result = await _httpHelper.SendRequest<List<SpecAndSelectionCategory>, ProjectBaseRequest>(request, ControllerName + "/GetProjectSpecsAndSelectionCategories", true);
            return result;
        }

        /// <summary>
        /// Posts to the "UpdateSelectionItem" action with the plain send, whereas
        /// UpdateSelectionItem below posts to "UpdateSelectionItemV2".
        /// </summary>
        public async Task<UpdateSelectionItemResponse> UpdateSelectionItemForChangeOrder(int projectId, EstimateSpecAndSelectionItem selectionItemToUpdate)
        {
            var request = _httpHelper.GetBaseRequest<UpdateSelectionItemRequest>();
            request.ProjectId = projectId;
            request.SelectionToUpdate = selectionItemToUpdate;

            var result = await _httpHelper.SendRequest<UpdateSelectionItemResponse, UpdateSelectionItemRequest>(request, ControllerName + "/UpdateSelectionItem", true);
            return result;
        }

        /// <summary>
        /// The server answers with a single bool for the whole id list, not one answer per
        /// selection.
        /// </summary>
        public async Task<bool> CheckIfSelectionsContainAttachedFilesOrComments(int projectId, List<int> selectionIdList)
        {
            var request = _httpHelper.GetBaseRequest<CheckAttachedSelectionFilesOrCommentsDTO>();
            request.ProjectId = projectId;
            request.SelectionIdList = selectionIdList;

            var result = await _httpHelper.SendRequest<bool, CheckAttachedSelectionFilesOrCommentsDTO>(request, ControllerName + "/CheckAttachedFilesOrCommentsOnSelections", true);
            return result;
        }

        public async Task<SelectionItemBasicInfoListResponse> GetSelectionItemInfoForProject(int projectId)
        {
            var request = _httpHelper.GetBaseRequest<SelectionItemBasicInfoListRequest>();
            request.ProjectId = projectId;

            var result = await _httpHelper.SendRequest<SelectionItemBasicInfoListResponse, SelectionItemBasicInfoListRequest>(request, ControllerName + "/GetSelectionItemBasicInfoList", true);
            return result;
        }

        /// <summary>
        /// Argument order differs from the other methods: the id list comes first and projectId
        /// second, as in GetSelectionDetails.
        /// </summary>
        public async Task<SpecAndSelectionDetailsListResponse> GetSpecAndSelectionDetailsList(List<int> selectionIdListDetailsToFetch, int projectId)
        {
            var request = _httpHelper.GetBaseRequest<SelectionItemDetailListRequest>();
            request.ProjectId = projectId;
            request.SelectionIdList = selectionIdListDetailsToFetch;

            var result = await _httpHelper.SendRequest<SpecAndSelectionDetailsListResponse, SelectionItemDetailListRequest>(request, ControllerName + "/GetProjectSpecsAndSelectionDetailsList", true);
            return result;
        }

        public async Task<SelectionItemDetailResponse> GetSelectionDetails(int selectionId, int projectId)
        {
            var request = _httpHelper.GetBaseRequest<SelectionItemDetailsRequest>();
            request.ProjectId = projectId;
            request.SelectionId = selectionId;

            var result = await _httpHelper.SendRequest<SelectionItemDetailResponse, SelectionItemDetailsRequest>(request, ControllerName + "/GetSelectionItemDetail", true);
            return result;
        }

        public async Task<UpdateSelectionItemResponse> UpdateSelectionItem(int projectId, EstimateSpecAndSelectionItem selectionItemToUpdate)
        {
            var request = _httpHelper.GetBaseRequest<UpdateSelectionItemRequest>();
            request.ProjectId = projectId;
            request.SelectionToUpdate = selectionItemToUpdate;

            // Sent with the helper's max-timeout variant rather than SendRequest, unlike every
            // other call in this service.
            var result = await _httpHelper.SendRequestWithMaxTimeOut<UpdateSelectionItemResponse, UpdateSelectionItemRequest>(request, ControllerName + "/UpdateSelectionItemV2", true);
            return result;
        }

        #endregion
    }
}
