// Stand-in for the back-end server's ChangeOrders controller: change orders of a project, their
// details and totals, edits, release, approval, decline and deletion.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Requests.Projects;
using SyreRa.Core.Entities.Requests.Projects.ChangeOrders;
using SyreRa.Core.Entities.Responses.Authorization;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Entities.Responses.Projects.ChangeOrders;

namespace SyreRa.Api.Controllers
{
    /// <summary>
    /// Routes of ChangeOrders/. Change orders are kept in "changeOrders" in the wire shape of
    /// ChangeOrderDetails (ChangeOrderOId, ChangeOrderStatus, DocumentDate …) with ProjectId.
    /// </summary>
    public static class ChangeOrdersController
    {
        const string O = "ChangeOrders/";

        /// <summary>
        /// Maps the controller's routes.
        /// </summary>
        public static void Map(WebApplication app)
        {
            app.Post<ChangeOrderListRequest>(O + "GetChangeOrderListForProject", (r, c) =>
            {
                c.Project(r.ProjectId);
                UserPermissions permissions = c.Permissions;
                bool viewFinancials = !c.IsContractorUser || permissions.CanViewFinancials;
                return new ChangeOrderListResponse
                {
                    ChangeOrderList = Visible(c, r.ProjectId).Select(o =>
                    {
                        ChangeOrderDetails details = Details(o);
                        return new ChangeOrder
                        {
                            Id = details.ChangeOrderOId,
                            Name = details.Name,
                            Status = details.Status,
                            TotalAmount = viewFinancials ? details.TotalAmount : 0,
                            InvoiceNumberInfo = details.InvoiceNumberInfo,
                            InvoiceStatusType = o["InvoiceStatusType"]?.ToObject<InvoiceStatusType>() ?? default,
                            PaymentStatus = o["PaymentStatus"]?.ToObject<ChangeOrderPaymentStatus>() ?? ChangeOrderPaymentStatus.None
                        };
                    }).ToList(),
                    CanEditFinancials = c.IsContractorUser && permissions.CanEditFinancials,
                    CanUserViewFinancials = viewFinancials,
                    CanUsersAddEditChangeOrders = c.IsContractorUser && permissions.CanEditFinancials
                };
            });

            app.Post<ChangeOrderDetailsRequest>(O + "GetChangeOrderDetails", (r, c) => Response(c, Find(c, r.ChangeOrderId), true));

            app.Post<ChangeOrderDetailsRequest>(O + "GetChangeOrderDetailsForNoViewFinancialUsers", (r, c) => Response(c, Find(c, r.ChangeOrderId), false));

            app.Post<ChangeOrderDetailsRequest>(O + "GetChangeOrderDetailsForAddEdit", (r, c) =>
            {
                if (r.ChangeOrderId > 0) return Response(c, Find(c, r.ChangeOrderId), true);
                JObject project = c.Project(r.ProjectId);
                int number = c.Store.Where("changeOrders", o => Store.Int(o, "ProjectId") == r.ProjectId).Count + 1;
                var draft = new ChangeOrderDetails
                {
                    Name = $"Change Order #{number}",
                    Status = ChangeOrderStatusType.Draft,
                    CreatedDate = DateTime.Now,
                    ContractDate = (DateTime?)project["ContractDate"] ?? DateTime.Today,
                    PriorSubstantialCompletionDate = (DateTime?)project["CompletionDate"] ?? DateTime.Today,
                    NewSubstantialCompletionDate = (DateTime?)project["CompletionDate"] ?? DateTime.Today,
                    TermsNotes = (string)c.Contractor["ChangeOrderTerms"] ?? string.Empty
                };
                return Response(c, JObject.FromObject(draft), true, project);
            });

            app.Post<AssignableUsersForChangeOrderApprovalsRequest>(O + "GetAssignableUsersForChangeOrderApprovals", (r, c) =>
                c.Users(u => Caller.TypeOf(u) is UserType.Contractor or UserType.Admin).Concat(c.ProjectUsers(c.Project(r.ProjectId), "ClientIds"))
                    .Where(u => (bool?)u["IsActive"] ?? true).Select(u =>
                    {
                        AssignableUser user = Caller.AssignableOf(u);
                        user.CoConUserType = ApproverType(u);
                        return user;
                    }).ToList());

            app.Post<UpdateChangeOrderRequest>(O + "UpdateChangeOrder", (r, c) =>
            {
                c.Project(r.ProjectId);
                ChangeOrderDetails details = r.ChangeOrderDetails;
                if (details == null || !c.IsContractorUser || !c.Permissions.CanEditFinancials) return Replies.Failed();
                JObject stored = details.ChangeOrderOId > 0 ? Find(c, details.ChangeOrderOId) : null;
                if (stored != null && Status(stored) is ChangeOrderStatusType.Approved or ChangeOrderStatusType.Voided) return Replies.Failed();
                if (string.IsNullOrWhiteSpace(details.Name)) return Replies.Failed();
                if (stored == null) details.CreatedDate = DateTime.Now;
                details.Status = r.ShouldReleaseChangeOrder ? ChangeOrderStatusType.AwaitingApproval : stored == null ? ChangeOrderStatusType.Draft : details.Status;
                details.ApprovalList = (details.ApprovalList ?? new List<ChangeOrderApproval>()).Select(a =>
                {
                    JObject user = c.Store.Find("users", "UserOId", a.UserOId);
                    return new ChangeOrderApproval { UserOId = a.UserOId, UserDisplayName = Caller.NameOf(user), ApprovalUserType = ApproverType(user), Status = r.ShouldReleaseChangeOrder ? ChangeOrderStatusType.AwaitingApproval : a.Status };
                }).ToList();
                JObject saved = c.Store.Save("changeOrders", "ChangeOrderOId", details, new { r.ProjectId });
                int id = Store.Int(saved, "ChangeOrderOId");
                FilesServiceController.Attach(c, r.FileAttachmentList, r.ProjectId, MediaAssociationType.ChangeOrder, id);
                return Replies.Ok(id);
            });

            app.Post<ApproveChangeOrderRequest>(O + "ApproveChangeOrder", (r, c) =>
                Decide(c, r.ChangeOrderId, r.ProjectId, ChangeOrderStatusType.Approved, null, r.SignatureFileContent));

            app.Post<DeclineChangeOrderRequest>(O + "DeclineChangeOrder", (r, c) =>
                Decide(c, r.ChangeOrderId, r.ProjectId, ChangeOrderStatusType.Declined, r.DeclineReason, null));

            app.Post<DeleteChangeOrderRequest>(O + "DeleteChangeOrder", (r, c) =>
            {
                JObject order = Find(c, r.ChangeOrderId);
                if (!c.IsContractorUser || !c.Permissions.CanEditFinancials || Status(order) == ChangeOrderStatusType.Approved) return Replies.Failed();
                order.Remove();
                return Replies.Ok(r.ChangeOrderId);
            });

            app.Post<ClearChoiceAndDeleteChangeOrderLineItemsRequest>(O + "ClearChoiceAndDeleteChangeOrderLineItems", (r, c) =>
            {
                JObject order = Find(c, r.ChangeOrderId);
                if (!c.IsContractorUser || !c.Permissions.CanEditFinancials) return Replies.Failed();
                List<int> ids = r.SelectionItemIdList ?? new List<int>();
                (order["ChangeOrderLineItemList"] as JArray ?? new JArray()).Where(l => ids.Contains(Store.Int((JObject)l, "SelectionItemOId"))).ToList().ForEach(l => l.Remove());
                foreach (JObject selection in c.Store.Where("selections", s => ids.Contains(Store.Int(s, "SelectionId"))))
                {
                    if (r.ShouldDeleteSelectionItems) selection.Remove();
                    else if (r.ShouldClearLineItemChoices)
                        foreach (JToken option in selection["SelectionOptionList"] as JArray ?? new JArray()) option["IsSelected"] = false;
                }

                return Replies.Ok(r.ChangeOrderId);
            });
        }

        #region Helpers

        /// <summary>
        /// The status of a stored change order.
        /// </summary>
        public static ChangeOrderStatusType Status(JObject order) => order["ChangeOrderStatus"]?.ToObject<ChangeOrderStatusType>() ?? default;

        /// <summary>
        /// The change orders of a project the caller may see (drafts only for contractor staff).
        /// </summary>
        public static List<JObject> Visible(Caller c, int projectId)
        {
            return c.Store.Where("changeOrders", o => Store.Int(o, "ProjectId") == projectId && (c.IsContractorUser || Status(o) != ChangeOrderStatusType.Draft))
                .OrderBy(o => Store.Int(o, "ChangeOrderOId")).ToList();
        }

        /// <summary>
        /// The total of an approved or pending change order: its subtotal (its line items' differences
        /// and the extra charge, or the stored subtotal when it has no line items) plus the tax; each
        /// line's difference is its price less its allowance. A date the order doesn't hold goes as
        /// the app's no-date value (GlobalAppConstants.MinDateValue).
        /// </summary>
        public static ChangeOrderDetails Details(JObject order)
        {
            ChangeOrderDetails details = order.ToObject<ChangeOrderDetails>();
            if (details.ContractDate == default) details.ContractDate = GlobalAppConstants.MinDateValue;
            if (details.PriorSubstantialCompletionDate == default) details.PriorSubstantialCompletionDate = GlobalAppConstants.MinDateValue;
            if (details.NewSubstantialCompletionDate == default) details.NewSubstantialCompletionDate = GlobalAppConstants.MinDateValue;
            details.ChangeOrderLineItemList.ForEach(l => l.Difference = l.Price - l.Allowance);
            if (details.ChangeOrderLineItemList.Any()) details.SubTotal = details.ChangeOrderLineItemList.Sum(l => l.Difference) + details.ExtraChargeAmount;
            if (details.TaxRate != 0) details.TaxAmount = Math.Round(details.SubTotal * details.TaxRate / 100m, 2);
            details.TotalAmount = details.SubTotal + details.TaxAmount;
            return details;
        }

        /// <summary>
        /// How an approver is grouped: by the user's own type.
        /// </summary>
        static UserType ApproverType(JObject user) => Caller.TypeOf(user);

        static JObject Find(Caller c, int changeOrderId)
        {
            JObject order = c.Store.Find("changeOrders", "ChangeOrderOId", changeOrderId) ?? throw new ApiException(404);
            c.Project(Store.Int(order, "ProjectId"));
            if (!c.IsContractorUser && Status(order) == ChangeOrderStatusType.Draft) throw new ApiException(404);
            return order;
        }

        static ChangeOrderDetailsResponse Response(Caller c, JObject order, bool withFinancials, JObject project = null)
        {
            project ??= c.Project(Store.Int(order, "ProjectId"));
            int projectId = Store.Int(project, "ProjectId");
            ChangeOrderDetails details = Details(order);
            bool viewFinancials = withFinancials && (!c.IsContractorUser || c.Permissions.CanViewFinancials);
            List<ChangeOrderDetails> others = Visible(c, projectId).Where(o => Status(o) == ChangeOrderStatusType.Approved && Store.Int(o, "ChangeOrderOId") != details.ChangeOrderOId)
                .Select(Details).ToList();
            details.OtherApprovedChangeOrderNames = string.Join(", ", others.Select(o => o.Name));
            details.OtherApprovedChangeOrderAmount = others.Sum(o => o.TotalAmount);
            // The internal memo is the contractor's own.
            if (!c.IsContractorUser) details.InternalMemoNotes = string.Empty;
            if (!viewFinancials)
            {
                details.SubTotal = details.TotalAmount = details.TaxAmount = details.ExtraChargeAmount = details.OtherApprovedChangeOrderAmount = 0;
                details.ChangeOrderLineItemList.ForEach(l => { l.Price = l.Difference = l.Allowance = 0; });
            }

            return new ChangeOrderDetailsResponse
            {
                ChangeOrderDetails = details,
                ProjectBasePrice = viewFinancials ? (decimal?)project["BasePrice"] ?? 0 : 0,
                ProjectBasePriceLabel = "Base Price",
                ProjectTotalPriceLabel = "Total Price",
                ProjectFinancialStructure = project["FinancialStructure"]?.ToObject<ProjectFinancialStructure>() ?? default,
                IsChangeOrderLinkedToPayPal = !string.IsNullOrEmpty((string)order["PayPalLink"]),
                PayPalLink = (string)order["PayPalLink"],
                FileAttachmentList = FilesServiceController.Files(c, MediaAssociationType.ChangeOrder, details.ChangeOrderOId),
                CanUserViewFinancials = viewFinancials,
                OtherApprovedChangeOrders = others.Select(o => new ChangeOrder { Id = o.ChangeOrderOId, Name = o.Name, Status = o.Status, TotalAmount = viewFinancials ? o.TotalAmount : 0 }).ToList()
            };
        }

        /// <summary>
        /// A client's approval or decline of a change order that awaits approval.
        /// </summary>
        static object Decide(Caller c, int changeOrderId, int projectId, ChangeOrderStatusType decision, string reason, string signature)
        {
            JObject order = Find(c, changeOrderId);
            if (Store.Int(order, "ProjectId") != projectId || Status(order) != ChangeOrderStatusType.AwaitingApproval) return Replies.Failed();
            order["ChangeOrderStatus"] = (int)decision;
            if (signature != null) order["SignatureFileContent"] = signature;
            var approvals = order["ApprovalList"] as JArray ?? new JArray();
            approvals.Where(a => Store.Int((JObject)a, "UserOId") == c.UserId && a["Status"]?.ToObject<ChangeOrderStatusType>() == ChangeOrderStatusType.AwaitingApproval).ToList().ForEach(a => a.Remove());
            approvals.Add(JObject.FromObject(new ChangeOrderApproval
            {
                ActionDate = DateTime.Now,
                Status = decision,
                UserDisplayName = c.DisplayName,
                Reason = reason,
                UserOId = c.UserId,
                ApprovalUserType = c.Type
            }));
            order["ApprovalList"] = approvals;
            return Replies.Ok(changeOrderId);
        }

        #endregion
    }
}
