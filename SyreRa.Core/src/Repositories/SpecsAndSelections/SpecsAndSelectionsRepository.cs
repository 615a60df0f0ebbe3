using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Constants.Repository;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Interfaces.Repositories.SpecsAndSelections;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Repository;
using SyreRa.Core.Entities.Requests.Projects.SpecsAndSelections;
using SyreRa.Core.Entities.Responses.Comments;
using SyreRa.Core.Entities.Responses.Projects.SpecsAndSelections;
using Newtonsoft.Json;

namespace SyreRa.Core.Repositories.SpecsAndSelections
{
    /// <summary>
    /// Keeps a project's selection basic infos ("sas_001_{projectId}") and selection details
    /// ("sas_002_{projectId}") in local document storage, and sends a user's edits of a selection
    /// to the service as an updated selection item.
    /// </summary>
    public class SpecsAndSelectionsRepository : BaseServiceRepository, ISpecsAndSelectionsRepository
    {
        const string BasicInfoListDocumentKey = "SelectionItemBasicInfoList";
        const string DetailListDocumentKey = "SelectionItemDetailList";

        readonly IDataStorageServices _dataStorageServices;
        readonly ISpecsAndSelectionsService _specsAndSelectionsService;

        public SpecsAndSelectionsRepository(ISpecsAndSelectionsService specsAndSelectionsService, IDataStorageServices dataStorageServices)
        {
            _specsAndSelectionsService = specsAndSelectionsService;
            _dataStorageServices = dataStorageServices;
        }

        /// <summary>
        /// Without a refresh the local copy is returned first when there is one; the service is
        /// asked when there is none.
        /// </summary>
        public async Task<SelectionItemBasicInfoListResponse> GetSelectionItemBasicInfosAsync(int projectId, bool needsToRefresh = true)
        {
            var baseDocument = new DocumentBase
            {
                DocumentId = SpecsAndSelectionRepositoryConstants.GetSpecsAndSelectionBasicInfoListDocumentId(projectId),
                RetrievalTask = async () => SerializeResponse(await _specsAndSelectionsService.GetSelectionItemInfoForProject(projectId)),
                DocumentKey = BasicInfoListDocumentKey
            };

            var result = await _dataStorageServices.Retrieve(baseDocument, true, !needsToRefresh);
            return DeserializeRawContent<SelectionItemBasicInfoListResponse>(result.RawContent);
        }

        /// <summary>
        /// Fetches the details of every selection of the project and keeps them for later reads of
        /// single selections.
        /// </summary>
        public async Task<SpecAndSelectionDetailsListResponse> GetSelectionItemDetailList(int projectId)
        {
            var baseDocument = GetDetailListDocument(projectId);
            baseDocument.RetrievalTask = async () => await GetSelectionItemDetailListInternal(projectId);

            var result = await _dataStorageServices.Retrieve(baseDocument, true, false);
            return DeserializeRawContent<SpecAndSelectionDetailsListResponse>(result.RawContent);
        }

        /// <summary>
        /// Reads the selection from the kept details, or from the service when loadFromServer is
        /// true; a selection read from the service replaces the kept one.
        /// </summary>
        public async Task<EstimateSpecAndSelectionItem> GetSelectionItemDetails(int selectionId, int projectId, bool loadFromServer)
        {
            if (!loadFromServer)
            {
                var detailList = await GetStoredDetailList(projectId);
                return detailList?.SelectionDetailList?.FirstOrDefault(i => i.SelectionId == selectionId);
            }

            var response = await _specsAndSelectionsService.GetSelectionDetails(selectionId, projectId);
            await StoreSelectionItem(projectId, response?.SelectionItemDetail);
            return response?.SelectionItemDetail;
        }

        /// <summary>
        /// Marks the chosen option as the only selected one; a non-blank description becomes that
        /// option's description.
        /// </summary>
        public Task<UpdateSelectionItemResponse> MakeSelection(int selectionId, int projectId, int chooseOptionId, string description = "")
        {
            return UpdateSelectionItem(selectionId, projectId, selectionItem =>
            {
                selectionItem.IsDeclined = false;
                foreach (var option in selectionItem.SelectionOptionList)
                {
                    option.IsSelected = option.OptionId == chooseOptionId;
                    if (option.IsSelected && !description.IsBlank()) option.Description = description;
                }
            });
        }

        /// <summary>
        /// Declines the selection: only its decline option stays selected.
        /// </summary>
        public Task<UpdateSelectionItemResponse> DeclineSelection(int selectionId, int projectId)
        {
            return UpdateSelectionItem(selectionId, projectId, selectionItem =>
            {
                selectionItem.IsDeclined = true;
                selectionItem.SelectionOptionList.ForEach(option => option.IsSelected = option.IsDeclinedOption);
            });
        }

        public Task<UpdateSelectionItemResponse> AddNewFilesToSelectionAsync(int selectionId, int projectId, List<FileAttachment> fileAttachments)
        {
            return UpdateSelectionItem(selectionId, projectId, selectionItem => selectionItem.FileAttachmentList.AddRange(fileAttachments));
        }

        public Task<UpdateSelectionItemResponse> AddNewFilesToSelectionOptionAsync(
            int selectionId, int optionId, int projectId, List<FileAttachment> fileAttachmentsToAdd)
        {
            return UpdateSelectionItem(selectionId, projectId, selectionItem =>
                selectionItem.SelectionOptionList.First(option => option.OptionId == optionId).FileAttachmentList.AddRange(fileAttachmentsToAdd));
        }

        /// <summary>
        /// Unselects the option; with clearDeclinedOption the selection is no longer declined
        /// either.
        /// </summary>
        public Task<UpdateSelectionItemResponse> ClearSelection(int selectionId, int projectId, int optionId, bool clearDeclinedOption)
        {
            return UpdateSelectionItem(selectionId, projectId, selectionItem =>
            {
                selectionItem.SelectionOptionList.Where(option => option.OptionId == optionId).ToList().ForEach(option => option.IsSelected = false);
                if (clearDeclinedOption) selectionItem.IsDeclined = false;
            });
        }

        /// <summary>
        /// Applies the change to the selection as the service has it now and sends it back; the
        /// updated selection the service returns replaces the kept one.
        /// </summary>
        async Task<UpdateSelectionItemResponse> UpdateSelectionItem(int selectionId, int projectId, Action<EstimateSpecAndSelectionItem> applyChange)
        {
            var selectionItem = await GetSelectionItemDetails(selectionId, projectId, true);
            applyChange(selectionItem);

            var response = await _specsAndSelectionsService.UpdateSelectionItem(projectId, selectionItem);
            if (response is not null && !response.ValidationError) await StoreSelectionItem(projectId, response.UpdatedSelectionItem);

            return response;
        }

        async Task<string> GetSelectionItemDetailListInternal(int projectId)
        {
            var basicInfos = await GetSelectionItemBasicInfosAsync(projectId, false);
            var selectionIds = basicInfos?.SelectionItemBasicInfoDTOList?.Select(i => i.SelectionItemId).ToList() ?? new List<int>();

            return SerializeResponse(await _specsAndSelectionsService.GetSpecAndSelectionDetailsList(selectionIds, projectId));
        }

        async Task<SpecAndSelectionDetailsListResponse> GetStoredDetailList(int projectId)
        {
            var result = await _dataStorageServices.Retrieve(GetDetailListDocument(projectId), false);
            return DeserializeRawContent<SpecAndSelectionDetailsListResponse>(result.RawContent);
        }

        async Task StoreSelectionItem(int projectId, EstimateSpecAndSelectionItem selectionItem)
        {
            if (selectionItem.IsNull()) return;

            var detailList = await GetStoredDetailList(projectId) ?? new SpecAndSelectionDetailsListResponse();
            detailList.SelectionDetailList ??= new List<EstimateSpecAndSelectionItem>();
            detailList.SelectionDetailList.RemoveAll(i => i.SelectionId == selectionItem.SelectionId);
            detailList.SelectionDetailList.Add(selectionItem);

            var baseDocument = GetDetailListDocument(projectId);
            await _dataStorageServices.Save(baseDocument.DocumentId, baseDocument.DocumentKey, detailList);
        }

        static DocumentBase GetDetailListDocument(int projectId)
        {
            return new DocumentBase
            {
                DocumentId = SpecsAndSelectionRepositoryConstants.GetSpecsAndSelectionDetailsListDocumentId(projectId),
                DocumentKey = DetailListDocumentKey
            };
        }

        /// <summary>
        /// A null response becomes an empty string, as the storage layer always takes a string.
        /// </summary>
        static string SerializeResponse(object response)
        {
            return response.IsNull() ? string.Empty : JsonConvert.SerializeObject(response);
        }
    }
}
