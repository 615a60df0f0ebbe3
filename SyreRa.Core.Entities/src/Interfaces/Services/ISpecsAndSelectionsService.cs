/*
 * Declares asynchronous operations on a project's specs and selections. They list categories,
 * fetch basic info, detail lists and single details, check selections for attached files or
 * comments, and update a selection item either directly or for a change order.
 */
using SyreRa.Core.Entities.Requests.Projects.SpecsAndSelections;
using SyreRa.Core.Entities.Responses.Projects.SpecsAndSelections;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyreRa.Core.Entities.Interfaces.Services
{
    public interface ISpecsAndSelectionsService
    {
        Task<List<SpecAndSelectionCategory>> GetProjectSpecsAndSelectionCategories(int projectId);
        /// <summary>
        /// Has the same argument and result types as UpdateSelectionItem and differs only in being
        /// meant for change orders.
        /// </summary>
        Task<UpdateSelectionItemResponse> UpdateSelectionItemForChangeOrder(int projectId, EstimateSpecAndSelectionItem selectionItemToUpdate);
        Task<bool> CheckIfSelectionsContainAttachedFilesOrComments(int projectId, List<int> selectionIdList);
        Task<SelectionItemBasicInfoListResponse> GetSelectionItemInfoForProject(int projectId);
        Task<SpecAndSelectionDetailsListResponse> GetSpecAndSelectionDetailsList(List<int> selectionIdListDetailsToFetch, int projectId);
        Task<SelectionItemDetailResponse> GetSelectionDetails(int selectionId, int projectId);
        Task<UpdateSelectionItemResponse> UpdateSelectionItem(int projectId, EstimateSpecAndSelectionItem selectionItemToUpdate);
    }
}
