/*
 * Converts change order responses into display models for lists and pickers. Line items and
 * approvals become labeled rows, approvals can also become selectable users matched against a
 * supplied user list, and charge columns become selectable items. Approval rows reuse
 * GetChangeOrderStatusStringFromEnum for their status text, so a new status value needs a case
 * there before it shows any text.
 */
using System.Collections.Generic;
using System.Linq;
using SyreRa.Components.DisplayModels;
using SyreRa.Components.MarkupExtensions;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Entities.Responses.Projects.ChangeOrders;
using SyreRa.Core.Entities.Responses.Projects.Financials;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.UI.Entities.DisplayModels.Projects.ChangeOrders;
namespace SyreRa.UI.Entities.Extensions.MainTabs.Projects.ChangeOrders
{
    public static class ChangeOrderConversionExtensions
    {
        /// <summary>
        /// Maps name, category and choice onto the three label rows, shows a chevron, and carries
        /// Difference as the amount and TemporaryGuid through unchanged.
        /// </summary>
        public static ChangeOrderLineItemDisplayModel GetChangeOrderLineItemDisplayModel(this ChangeOrderLineItem lineItem)
        {
            return new ChangeOrderLineItemDisplayModel
            {
                ItemId = lineItem.ChangeOrderLineItemId,
                FirstLabelText = lineItem.Name,
                SecondLabelText = lineItem.Category,
                ThirdLabelText = lineItem.Choice,
                ShowChevron = true,
                LineItemAmount = lineItem.Difference,
                TemporaryGuid = lineItem.TemporaryGuid
            };
        }
        
        public static ChangeOrderItemDisplayModel GetApprovalDisplayModel(
            this ChangeOrderApproval approval, DateFormat dateFormat, List<AssignableUser> assignableUsers = null)
        {
            // Only Approved, Declined and Voided append " - " plus ActionDate formatted with
            // dateFormat; Draft and AwaitingApproval show the status alone. E.g. a Declined
            // approval yields the Declined text, then " - " and its date. ItemId is the approver's
            // UserOId.
            return new ChangeOrderItemDisplayModel
            {
                FirstLabelText = approval.UserDisplayName,
                SecondLabelText = GetChangeOrderStatusStringFromEnum(approval.Status) + $"{(approval.Status == ChangeOrderStatusType.Approved || approval.Status == ChangeOrderStatusType.Declined || approval.Status == ChangeOrderStatusType.Voided? $" - {approval.ActionDate.ToString(dateFormat)}" : string.Empty)}",
                ChangeOrderStatus = approval.Status,
                Reason = approval.Reason,
                ItemId = approval.UserOId
            };
        }
        
        public static SelectableUserDisplayModel GetSelectableUserDisplayModel(
            this ChangeOrderApproval approval, List<AssignableUser> assignableUsers)
        {
                    // The first user with the approver's UserOId wins if the list holds
                    // duplicates; assignableUsers must not be null, as FirstOrDefault throws on a
                    // null source.
                    var matchingUser =
                assignableUsers.FirstOrDefault(x => x.UserOId == approval.UserOId);

            if (matchingUser != null)
            {
                return matchingUser.GetSelectableUserDisplayModel();
            }

            // No match: fall back to the approval's own display name and UserOId, so the approver
            // still appears.
            return new SelectableUserDisplayModel
            {
                Description = approval.UserDisplayName,
                TypeId = approval.UserOId
            };
        }
        
        public static string GetChangeOrderStatusStringFromEnum(this ChangeOrderStatusType statusType)
        {
            // Each of the five handled statuses is looked up through TranslateExtension.GetValue;
            // any other value yields an empty string rather than throwing.
            switch (statusType)
            {
                case ChangeOrderStatusType.Approved:
                    return TranslateExtension.GetValue("Approved");
                case ChangeOrderStatusType.Declined:
                    return TranslateExtension.GetValue("Declined");
                case ChangeOrderStatusType.AwaitingApproval:
                    return TranslateExtension.GetValue("Awaiting_Approval");
                case ChangeOrderStatusType.Draft:
                    return TranslateExtension.GetValue("Draft");
                case ChangeOrderStatusType.Voided:
                    return TranslateExtension.GetValue("Voided");
                
                default:
                    return string.Empty;
            }
        }
        
        /// <summary>
        /// Both ConvertToDisplayModel overloads fill only Description and TypeId, leaving
        /// IsSelected at its default.
        /// </summary>
        public static SelectableItemDisplayModel ConvertToDisplayModel(this EstimateUserColumn userColumn)
        {
            var selectableItem = new SelectableItemDisplayModel
            {
                Description = userColumn.ChargeName,
                TypeId = userColumn.EstimateUserColumnId
            };

            return selectableItem;
        }
        
        public static SelectableItemDisplayModel ConvertToDisplayModel(this ChangeOrderCharge changeOrderCharge)
        {
            var selectableItem = new SelectableItemDisplayModel
            {
                Description = changeOrderCharge.HeaderText,
                TypeId = changeOrderCharge.ChargeTypeId
            };

            return selectableItem;
        }
    }
}
