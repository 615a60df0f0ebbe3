/*
 * Declares reads and updates for a project's specs and selections. Every update member is keyed by
 * both selection id and project id and returns an UpdateSelectionItemResponse. Reads come as a
 * basic list, a detail list, or a single item: the single-item call takes loadFromServer, and the
 * basic list takes needsToRefresh, which defaults to true.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using SyreRa.Core.Entities.Requests.Comments;
using SyreRa.Core.Entities.Requests.Projects.SpecsAndSelections;
using SyreRa.Core.Entities.Responses.Comments;
using SyreRa.Core.Entities.Responses.Conversations;
using SyreRa.Core.Entities.Responses.Projects.SpecsAndSelections;

namespace SyreRa.Core.Entities.Interfaces.Repositories.SpecsAndSelections
{
    public interface ISpecsAndSelectionsRepository
    {
        Task<SelectionItemBasicInfoListResponse> GetSelectionItemBasicInfosAsync(int projectId, bool needsToRefresh = true);
        Task<SpecAndSelectionDetailsListResponse> GetSelectionItemDetailList(int projectId);
        Task<EstimateSpecAndSelectionItem> GetSelectionItemDetails(int selectionId, int projectId, bool loadFromServer);
        Task<UpdateSelectionItemResponse> MakeSelection(int selectionId, int projectId, int chooseOptionId, string description = "");
        Task<UpdateSelectionItemResponse> DeclineSelection(int selectionId, int projectId);
        Task<UpdateSelectionItemResponse> AddNewFilesToSelectionAsync(int selectionId, int projectId, List<FileAttachment> fileAttachments);
        /// <summary>
        /// Unlike AddNewFilesToSelectionAsync, this attaches files to one option of a selection, so
        /// it also takes the option id.
        /// </summary>
        Task<UpdateSelectionItemResponse> AddNewFilesToSelectionOptionAsync(
            int selectionId, int optionId, int projectId, List<FileAttachment> fileAttachmentsToAdd);
        Task<UpdateSelectionItemResponse> ClearSelection(int selectionId, int projectId, int optionId, bool clearDeclinedOption);

    }
}
