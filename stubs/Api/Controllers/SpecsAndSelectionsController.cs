// Stand-in for the back-end server's SpecsAndSelections controller: a project's selection
// categories and items with their options (prices computed from cost lines), choices and edits.
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Enums.MainTabs.Projects.SpecsAndSelections;
using SyreRa.Core.Entities.Requests.Projects;
using SyreRa.Core.Entities.Requests.Projects.SpecsAndSelections;
using SyreRa.Core.Entities.Responses.Comments;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Entities.Responses.Projects.SpecsAndSelections;

namespace SyreRa.Api.Controllers
{
    /// <summary>
    /// Routes of SpecsAndSelections/. Items are kept in "selections" (EstimateSpecAndSelectionItem
    /// with ProjectId and an optional Deadline), categories in "selectionCategories"
    /// (SpecAndSelectionCategory with ProjectId).
    /// </summary>
    public static class SpecsAndSelectionsController
    {
        const string S = "SpecsAndSelections/";

        /// <summary>
        /// Maps the controller's routes.
        /// </summary>
        public static void Map(WebApplication app)
        {
            app.Post<CheckAttachedSelectionFilesOrCommentsDTO>(S + "CheckAttachedFilesOrCommentsOnSelections", (r, c) =>
            {
                c.Project(r.ProjectId);
                return Items(c, r.ProjectId).Where(s => (r.SelectionIdList ?? new List<int>()).Contains(Store.Int(s, "SelectionId"))).Any(s =>
                    (s["FileAttachmentList"] as JArray)?.Count > 0
                    || FilesServiceController.Files(c, MediaAssociationType.Selection, Store.Int(s, "SelectionId")).Any()
                    || CoConMobileAppController.Thread(c, Store.Int(s, "SelectionId"), CommentType.Selection).Any());
            });

            app.Post<ProjectBaseRequest>(S + "GetProjectSpecsAndSelectionCategories", (r, c) =>
            {
                c.Project(r.ProjectId);
                return c.Store.Where("selectionCategories", k => Store.Int(k, "ProjectId") == r.ProjectId).Select(k => k.ToObject<SpecAndSelectionCategory>()).ToList();
            });

            app.Post<SelectionItemDetailListRequest>(S + "GetProjectSpecsAndSelectionDetailsList", (r, c) =>
            {
                c.Project(r.ProjectId);
                return new SpecAndSelectionDetailsListResponse
                {
                    SelectionDetailList = Items(c, r.ProjectId).Where(s => r.SelectionIdList == null || !r.SelectionIdList.Any() || r.SelectionIdList.Contains(Store.Int(s, "SelectionId")))
                        .Select(s => Detail(c, s)).ToList()
                };
            });

            app.Post<SelectionItemBasicInfoListRequest>(S + "GetSelectionItemBasicInfoList", (r, c) =>
            {
                c.Project(r.ProjectId);
                bool staff = c.IsContractorUser;
                JObject display = c.Contractor["ClientSelectionDisplay"] as JObject ?? new JObject();
                bool Show(string name) => staff || ((bool?)display[name] ?? name == "ShowClientPrice");
                return new SelectionItemBasicInfoListResponse
                {
                    SelectionItemBasicInfoDTOList = Items(c, r.ProjectId).Select(s => new SelectionItemBasicInfo
                    {
                        SelectionItemId = Store.Int(s, "SelectionId"),
                        SelectionItemName = (string)s["Name"],
                        CategoryId = Store.Int(s, "CategoryId"),
                        CategoryName = (string)c.Store.Find("selectionCategories", "ItemId", Store.Int(s, "CategoryId"))?["Name"],
                        ProjectId = r.ProjectId
                    }).ToList(),
                    ShowLineItems = Show("ShowLineItems"),
                    ShowOriginalBudget = Show("ShowOriginalBudget"),
                    ShowOptionLineItemPrice = Show("ShowOptionLineItemPrice"),
                    ShowRevisedBudget = Show("ShowRevisedBudget"),
                    ShowClientPrice = Show("ShowClientPrice"),
                    ShowDifferenceFromBudget = Show("ShowDifferenceFromBudget"),
                    ShowOptionPrice = Show("ShowOptionPrice"),
                    ShowOriginalBudgetLineItemPrice = Show("ShowOriginalBudgetLineItemPrice"),
                    AllowFileUploadOnSelections = (bool?)c.Contractor["AllowFileUploadOnSelections"] ?? true,
                    ClientPriceLabelText = (string)c.Contractor["ClientPriceLabelText"] ?? "Client Price"
                };
            });

            app.Post<SelectionItemDetailsRequest>(S + "GetSelectionItemDetail", (r, c) =>
            {
                c.Project(r.ProjectId);
                JObject item = Items(c, r.ProjectId).FirstOrDefault(s => Store.Int(s, "SelectionId") == r.SelectionId) ?? throw new ApiException(404);
                return new SelectionItemDetailResponse { SelectionItemDetail = Detail(c, item) };
            });

            app.Post<UpdateSelectionItemRequest>(S + "UpdateSelectionItem", (r, c) => Update(c, r));

            app.Post<UpdateSelectionItemRequest>(S + "UpdateSelectionItemV2", (r, c) => Update(c, r));
        }

        #region Helpers

        static List<JObject> Items(Caller c, int projectId) =>
            c.Store.Where("selections", s => Store.Int(s, "ProjectId") == projectId).OrderBy(s => Store.Int(s, "SelectionId")).ToList();

        /// <summary>
        /// A stored selection with its option prices computed from their cost lines and its files.
        /// </summary>
        public static EstimateSpecAndSelectionItem Detail(Caller c, JObject stored)
        {
            EstimateSpecAndSelectionItem item = stored.ToObject<EstimateSpecAndSelectionItem>();
            foreach (SpecAndSelectionCostLine line in item.BudgetLineList.Concat(item.SelectionOptionList.SelectMany(o => o.CostLines)))
                line.ExtendedCost = line.Quantity * line.UnitCost;
            foreach (EstimateSelectionOption option in item.SelectionOptionList)
            {
                if (option.CostLines.Any()) option.Price = option.CostLines.Sum(l => l.SellPrice);
                if (option.ClientPrice == 0) option.ClientPrice = option.Price;
                option.DifferenceFromBudget = option.PriceTBD ? 0 : option.Price - item.Allowance;
            }

            item.FileAttachmentList.AddRange(FilesServiceController.Files(c, MediaAssociationType.Selection, item.SelectionId));
            return item;
        }

        /// <summary>
        /// Staff with financial rights may change a selection and attach its files; anyone who sees
        /// the project may choose one of its options by its id, attaching the files sent for the
        /// option, or by marking it in the selection sent, with its declined state and the caller's
        /// new files, attached where the contractor allows uploads on selections.
        /// </summary>
        static UpdateSelectionItemResponse Update(Caller c, UpdateSelectionItemRequest r)
        {
            c.Project(r.ProjectId);
            EstimateSpecAndSelectionItem item = r.SelectionToUpdate;
            var failed = new UpdateSelectionItemResponse { ValidationError = true, ValidationErrorList = new int[0] };
            if (item == null) return failed;
            JObject stored = item.SelectionId > 0 ? Items(c, r.ProjectId).FirstOrDefault(s => Store.Int(s, "SelectionId") == item.SelectionId) : null;
            if (item.SelectionId > 0 && stored == null) return failed;

            bool edit = c.IsContractorUser && c.Permissions.CanEditFinancials;
            if (!edit && stored == null) return failed;
            if (edit && string.IsNullOrWhiteSpace(item.Name)) return failed;
            List<int> optionIds = edit ? item.SelectionOptionList.Select(o => o.OptionId).ToList()
                : (stored["SelectionOptionList"] as JArray ?? new JArray()).Select(o => Store.Int((JObject)o, "OptionId")).ToList();
            if (r.UpdateChoice && !optionIds.Contains(r.ChoosenOptionId)) return failed;

            if (edit)
            {
                int nextOptionId = c.Store.Where("selections").SelectMany(s => s["SelectionOptionList"] as JArray ?? new JArray()).Select(o => Store.Int((JObject)o, "OptionId")).DefaultIfEmpty(0).Max() + 1;
                item.SelectionOptionList.Where(o => o.OptionId <= 0).ToList().ForEach(o => o.OptionId = nextOptionId++);
                List<FileAttachment> files = item.FileAttachmentList;
                item.FileAttachmentList = new List<FileAttachment>();
                stored = c.Store.Save("selections", "SelectionId", item, new { r.ProjectId });
                FilesServiceController.Attach(c, files.Concat(r.NewFilesForSelection ?? new List<FileAttachment>()), r.ProjectId, MediaAssociationType.Selection, Store.Int(stored, "SelectionId"));
            }

            if (r.UpdateChoice)
            {
                foreach (JToken option in stored["SelectionOptionList"] as JArray ?? new JArray()) option["IsSelected"] = Store.Int((JObject)option, "OptionId") == r.ChoosenOptionId;
                FilesServiceController.Attach(c, r.NewFilesForOption, r.ProjectId, MediaAssociationType.Selection, Store.Int(stored, "SelectionId"));
            }
            else if (!edit)
            {
                // Only the marks, the declined state, the description of a chosen free-form option and the new files are taken.
                bool freeForm = stored.ToObject<EstimateSpecAndSelectionItem>().SelectionItemType == SelectionItemType.FreeForm;
                foreach (JObject option in stored["SelectionOptionList"] as JArray ?? new JArray())
                {
                    EstimateSelectionOption sent = item.SelectionOptionList.FirstOrDefault(o => o.OptionId == Store.Int(option, "OptionId"));
                    option["IsSelected"] = sent?.IsSelected ?? false;
                    if (freeForm && sent?.IsSelected == true) option["Description"] = sent.Description;
                }
                stored["IsDeclined"] = item.IsDeclined;
                if ((bool?)c.Contractor["AllowFileUploadOnSelections"] ?? true)
                    FilesServiceController.Attach(c, item.FileAttachmentList.Where(f => f.UserFileOId <= 0).Concat(r.NewFilesForSelection ?? new List<FileAttachment>()), r.ProjectId, MediaAssociationType.Selection, Store.Int(stored, "SelectionId"));
            }

            return new UpdateSelectionItemResponse { ItemId = Store.Int(stored, "SelectionId"), ValidationErrorList = new int[0], UpdatedSelectionItem = Detail(c, stored) };
        }

        #endregion
    }
}
