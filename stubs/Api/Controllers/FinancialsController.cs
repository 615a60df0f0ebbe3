// Stand-in for the back-end server's Financials controller: a project's budget summary (computed
// from its budget lines, actual costs, purchase orders, change orders and payments), budget
// actuals, estimate info and purchase orders.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Requests.Projects;
using SyreRa.Core.Entities.Requests.Projects.Financials;
using SyreRa.Core.Entities.Requests.Projects.PurchaseOrders;
using SyreRa.Core.Entities.Responses.Authorization;
using SyreRa.Core.Entities.Responses.Comments;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Entities.Responses.Projects.ChangeOrders;
using SyreRa.Core.Entities.Responses.Projects.Financials;
using SyreRa.Core.Entities.Responses.Projects.PurchaseOrders;

namespace SyreRa.Api.Controllers
{
    /// <summary>
    /// Routes of Financials/ and a/Financials/. Budget lines are kept in "budgetLines"
    /// (AccountingCodeBudgetLineItem with ProjectId), costs in "budgetActuals" (BudgetActual with
    /// AccountingCodeId), purchase orders in "purchaseOrders" (PurchaseOrderDetails wire shape).
    /// </summary>
    public static class FinancialsController
    {
        const string F = "Financials/";

        /// <summary>
        /// Maps the controller's routes.
        /// </summary>
        public static void Map(WebApplication app)
        {
            #region Budget

            app.Post<ProjectFinancialsSummaryRequest>("a/" + F + "GetProjectFinancialsInfo", (r, c) =>
            {
                JObject project = c.Project(r.ProjectId);
                bool visible = c.IsContractorUser ? c.Permissions.CanViewFinancials : c.IsClient && ((bool?)project["IsBudgetVisibleToClients"] ?? false);
                if (!visible && !c.IsClient) throw new ApiException(403);
                List<AccountingCodeBudgetLineItem> lines = BudgetLines(c, r.ProjectId);
                List<ChangeOrderDetails> approved = c.Store.Where("changeOrders", o => Store.Int(o, "ProjectId") == r.ProjectId && ChangeOrdersController.Status(o) == ChangeOrderStatusType.Approved)
                    .Select(ChangeOrdersController.Details).ToList();
                decimal basePrice = (decimal?)project["BasePrice"] ?? 0;
                decimal changeOrders = approved.Sum(o => o.TotalAmount);
                decimal selections = c.Store.Where("selections", s => Store.Int(s, "ProjectId") == r.ProjectId).Select(s => SpecsAndSelectionsController.Detail(c, s))
                    .Sum(s => s.SelectionOptionList.Where(o => o.IsSelected).Sum(o => o.DifferenceFromBudget));
                decimal payments = (project["Payments"] as JArray ?? new JArray()).Sum(p => (decimal?)p["Amount"] ?? 0);
                decimal invoiced = (project["Invoices"] as JArray ?? new JArray()).Sum(p => (decimal?)p["Amount"] ?? 0);
                decimal total = basePrice + changeOrders + selections;
                string currency = (string)project["CurrencySymbol"] ?? (string)c.Contractor["CurrencySymbol"] ?? "$";
                return new ProjectFinancialsSummaryBudgetData
                {
                    FinancialStructure = project["FinancialStructure"]?.ToObject<ProjectFinancialStructure>() ?? default,
                    IsBudgetVisibleToClients = (bool?)project["IsBudgetVisibleToClients"] ?? false,
                    AccountingCodeBudgetLineList = visible ? lines : new List<AccountingCodeBudgetLineItem>(),
                    TotalsLineList = visible ? new List<AccountingCodeBudgetLineItem> { Totals(lines) } : new List<AccountingCodeBudgetLineItem>(),
                    BasePrice = basePrice, BasePriceLabelText = "Base Price",
                    ChangeOrdersTotal = changeOrders, ChangeOrderLabelText = "Change Orders",
                    SelectionsTotal = selections,
                    BudgetAdjustmentsTotal = changeOrders + selections,
                    TotalPrice = total, TotalPriceLabelText = "Total Price",
                    TotalPayments = payments,
                    InvoicedAmount = invoiced, InvoicedAmountLabelText = "Invoiced",
                    HasInvoicesEnabled = (project["Invoices"] as JArray) != null,
                    HasInvoicesContributingToFinancials = invoiced != 0,
                    AmountDue = (invoiced != 0 ? invoiced : total) - payments, AmountDueLabelText = "Amount Due",
                    IsBudgetIncludesTBDSelection = c.Store.Where("selections", s => Store.Int(s, "ProjectId") == r.ProjectId)
                        .Any(s => (s["SelectionOptionList"] as JArray ?? new JArray()).Any(o => ((bool?)o["IsSelected"] ?? false) && ((bool?)o["PriceTBD"] ?? false))),
                    UserCurrencySymbol = currency,
                    UsesCostCodes = (bool?)c.Contractor["UsesCostCodes"] ?? true,
                    ContractorPerSquareUnitText = (string)c.Contractor["PerSquareUnitText"] ?? " sq ft",
                    CostToCompleteLabel = "Cost to Complete",
                    CostToComplete = lines.Sum(l => l.ProjectedCostToCompleteAmount)
                };
            });

            app.Post<BudgetActualsRequest>(F + "GetBudgetActuals", (r, c) =>
            {
                c.Project(r.ProjectId);
                if (!c.IsContractorUser || !c.Permissions.CanViewFinancials) throw new ApiException(403);
                return new BudgetActualsResponseData { BudgetActuals = Actuals(c, r.ProjectId, r.AccountingCodeId).Select(a => a.ToObject<BudgetActual>()).ToList() };
            });

            app.Post<ProjectBaseRequest>(F + "GetProjectEstimateInfo", (r, c) =>
            {
                JObject project = c.Project(r.ProjectId);
                ProjectEstimateInfoResponse estimate = (project["Estimate"] as JObject ?? c.Contractor["Estimate"] as JObject)?.ToObject<ProjectEstimateInfoResponse>() ?? new ProjectEstimateInfoResponse();
                estimate.EstimateUserColumnList ??= new List<EstimateUserColumn>();
                estimate.ChangeOrderChargeList ??= new List<ChangeOrderCharge>();
                return estimate;
            });

            app.Post<UpdateBudgetLineItemRequest>(F + "UpdateProjectBudgetLineItem", (r, c) =>
            {
                c.Project(r.ProjectId);
                AccountingCodeBudgetLineItem line = r.AccoundingCodeBudgetItem;
                if (line == null || !c.IsContractorUser || !c.Permissions.CanEditFinancials) return Replies.Failed();
                JObject stored = c.Store.Where("budgetLines", l => Store.Int(l, "ProjectId") == r.ProjectId && Store.Int(l, "ProjectBudgetLineItemId") == line.ProjectBudgetLineItemId).FirstOrDefault();
                if (stored == null && line.ProjectBudgetLineItemId > 0) return Replies.Failed();
                stored = c.Store.Save("budgetLines", "ProjectBudgetLineItemId", new JObject
                {
                    ["ProjectBudgetLineItemId"] = line.ProjectBudgetLineItemId,
                    ["AccountingCodeId"] = line.AccountingCodeId,
                    ["DisplayName"] = line.DisplayName,
                    ["BudgetAmount"] = line.BudgetAmount,
                    ["RevisedBudgetAmount"] = line.RevisedBudgetAmount,
                    ["ProjectedCostToCompleteAmount"] = line.ProjectedCostToCompleteAmount,
                    ["IsComplete"] = line.IsComplete,
                    ["Note"] = line.Note,
                    ["IsNoteVisibleToClients"] = line.IsNoteVisibleToClients
                }, new { r.ProjectId });
                return Replies.Ok(Store.Int(stored, "ProjectBudgetLineItemId"));
            });

            #endregion

            #region Purchase orders

            app.Post<PurchaseOrdersListRequest>(F + "GetPurchaseOrderList", (r, c) =>
            {
                c.Project(r.ProjectId);
                if (c.IsClient) throw new ApiException(403);
                UserPermissions permissions = c.Permissions;
                List<PurchaseOrderDetails> orders = Orders(c, r.ProjectId).Select(Details).ToList();
                return new PurchaseOrderListResponse
                {
                    PurchaseOrderList = orders.Where(o => (r.PurchaseOrderStatusType is PurchaseOrderStatusType.All or PurchaseOrderStatusType.Any || o.PurchaseOrderStatusType == r.PurchaseOrderStatusType)
                            && (r.PurchaseOrderVariance == PurchaseOrderVarianceType.NotSpecified || o.IsVariance == (r.PurchaseOrderVariance == PurchaseOrderVarianceType.Yes))
                            && (r.ContractorPartnerID <= 0 || o.ContractorPartnerId == r.ContractorPartnerID)
                            && (r.CanViewDraftPurchaseOrdersWithNegativeLineItemAmounts || o.PurchaseOrderStatusType != PurchaseOrderStatusType.Draft || o.PurchaseOrderLineItemsList.All(l => l.Total >= 0)))
                        .Select(o => new PurchaseOrderBasicInfo
                        {
                            PurchaseOrderId = o.PurchaseOrderId, DisplayName = o.DisplayName, Title = o.Title, ContractorPartnerID = o.ContractorPartnerId,
                            IssuedTo = o.IssuedTo, PurchaseOrderStatusType = o.PurchaseOrderStatusType, Total = o.Total, Number = o.Number, Prefix = o.Prefix,
                            PurchaseOrderVariance = o.IsVariance ? PurchaseOrderVarianceType.Yes : PurchaseOrderVarianceType.No
                        }).ToList(),
                    CanUserViewFinancials = c.IsPartner || permissions.CanViewFinancials,
                    CanUserEditFinancials = c.IsContractorUser && permissions.CanEditFinancials,
                    DefaultTermsAndConditionsByProject = (string)c.Contractor["PurchaseOrderTerms"] ?? string.Empty,
                    IsPurchaseOrderPrefixFeatureEnabled = !string.IsNullOrEmpty((string)c.Contractor["PurchaseOrderPrefix"]),
                    LastPurchaseOrderNumber = orders.Select(o => o.Number).DefaultIfEmpty(0).Max(),
                    DefaultRequireSignatureToAcceptSetting = (bool?)c.Contractor["RequireSignatureToAcceptPurchaseOrders"] ?? false,
                    IsPONotificationsEnabled = (bool?)c.Contractor["PurchaseOrderNotifications"] ?? false
                };
            });

            app.Post<PurchaseOrderDetailsRequest>(F + "GetPurchaseOrderDetails", (r, c) =>
            {
                JObject order = Order(c, r.PurchaseOrderId);
                UserPermissions permissions = c.Permissions;
                PurchaseOrderDetails details = Details(order);
                details.FileAttachmentList = FilesServiceController.Files(c, MediaAssociationType.PurchaseOrder, r.PurchaseOrderId);
                List<JObject> thread = CoConMobileAppController.Thread(c, r.PurchaseOrderId, CommentType.PurchaseOrder);
                details.CommentCount = thread.Count;
                details.LatestComment = thread.Any() ? new Comment(CoConMobileAppController.ToComment(c, thread.Last())) : null;
                return new PurchaseOrderDetailsResponse
                {
                    PurchaseOrderDetails = details,
                    CanUserViewFinancials = c.IsPartner || permissions.CanViewFinancials,
                    CanUserEditFinancials = c.IsContractorUser && permissions.CanEditFinancials,
                    DefaultRequireSignatureToAcceptSetting = (bool?)c.Contractor["RequireSignatureToAcceptPurchaseOrders"] ?? false,
                    IsPONotificationsEnabled = (bool?)c.Contractor["PurchaseOrderNotifications"] ?? false
                };
            });

            app.Post<UpdatePurchaseOrderRequest>("a/" + F + "UpdatePurchaseOrder", (r, c) =>
            {
                PurchaseOrderDetails order = r.PurchaseOrderData;
                if (order == null || !c.IsContractorUser || !c.Permissions.CanEditFinancials) return new UpdatePurchaseOrderResponse { OperationResult = Replies.Failed() };
                c.Project(order.ProjectOId);
                JObject stored = order.PurchaseOrderId > 0 ? Order(c, order.PurchaseOrderId) : null;
                if (string.IsNullOrWhiteSpace(order.Title)) return new UpdatePurchaseOrderResponse { OperationResult = Replies.Failed() };
                if (stored == null)
                {
                    order.Number = Orders(c, order.ProjectOId).Select(o => (long?)o["Number"] ?? 0).DefaultIfEmpty(0).Max() + 1;
                    order.Prefix = (string)c.Contractor["PurchaseOrderPrefix"] ?? string.Empty;
                    order.CreatedById = c.UserId;
                    order.CreatedDate = DateTime.Now;
                }
                else
                {
                    if (!r.CanUpdateNotificationRecipients) order.NotificationRecipients = stored["NotificationRecipients"]?.ToObject<List<AssignableUser>>() ?? new List<AssignableUser>();
                    order.PurchaseOrderBillList = stored["PurchaseOrderBillList"]?.ToObject<List<PurchaseOrderBill>>() ?? new List<PurchaseOrderBill>();
                    order.PurchaseOrderPaymentList = stored["PurchaseOrderPaymentList"]?.ToObject<List<PurchaseOrderPayment>>() ?? new List<PurchaseOrderPayment>();
                }

                order.UpdatedById = c.UserId;
                order.UpdatedDate = DateTime.Now;
                JObject partner = c.Store.Find("users", "UserOId", order.ContractorPartnerId);
                if (partner != null) order.IssuedTo = Caller.NameOf(partner);
                List<FileAttachment> files = order.FileAttachmentList;
                order.FileAttachmentList = new List<FileAttachment>();
                order.LatestComment = null;
                JObject saved = c.Store.Save("purchaseOrders", "PurchaseOrderId", order);
                int id = Store.Int(saved, "PurchaseOrderId");
                FilesServiceController.Attach(c, files, order.ProjectOId, MediaAssociationType.PurchaseOrder, id);
                return new UpdatePurchaseOrderResponse { OperationResult = Replies.Ok(id) };
            });

            app.Post<UpdatePurchaseOrderStatusRequest>(F + "UpdatePurchaseOrderStatus", (r, c) =>
            {
                JObject order = Order(c, r.PurchaseOrderId);
                bool canChange = c.IsContractorUser ? c.Permissions.CanEditFinancials : c.IsPartner;
                if (!canChange || ((DateTime?)order["UpdatedDate"] ?? default) > r.LastUpdatedDate.AddSeconds(1))
                    return new UpdatePurchaseOrderResponse { OperationResult = Replies.Failed() };
                order["PurchaseOrderStatusType"] = (int)r.PurchaseOrderUpdatedStatusType;
                order["UpdatedDate"] = DateTime.Now;
                order["UpdatedById"] = c.UserId;
                // An acceptance records who accepted and when: a partner's user for the partner, the
                // contractor's staff on the partner's behalf.
                if (r.PurchaseOrderUpdatedStatusType == PurchaseOrderStatusType.Accepted)
                {
                    order["IsPOAccepted"] = true;
                    order["ApprovedDate"] = DateTime.Now;
                    order["AcceptedByFirstName"] = (string)c.User["FirstName"];
                    order["AcceptedByLastName"] = (string)c.User["LastName"];
                    order["AcceptedByUserType"] = (int)(c.IsPartner ? UserType.Partner : UserType.Contractor);
                }
                return new UpdatePurchaseOrderResponse { OperationResult = Replies.Ok(r.PurchaseOrderId) };
            });

            app.Post<DeletePurchaseOrderRequest>(F + "DeletePurchaseOrder", (r, c) =>
            {
                JObject order = Order(c, r.PurchaseOrderId);
                PurchaseOrderDetails details = Details(order);
                if (!c.IsContractorUser || !c.Permissions.CanEditFinancials || !(details.CanBeDeleted || details.PurchaseOrderStatusType == PurchaseOrderStatusType.Draft))
                    return new DeletePurchaseOrderResponse { OperationResult = Replies.Failed() };
                foreach (JObject file in c.Store.Where("files", f => Store.Int(f, "AssociationId") == r.PurchaseOrderId && f["FileAssociationType"]?.ToObject<MediaAssociationType>() == MediaAssociationType.PurchaseOrder))
                {
                    if (!r.MoveFilesToProject) file.Remove();
                    else
                    {
                        file["AssociationId"] = details.ProjectOId;
                        file["FileAssociationType"] = (int)MediaAssociationType.Project;
                    }
                }

                order.Remove();
                return new DeletePurchaseOrderResponse { OperationResult = Replies.Ok(r.PurchaseOrderId) };
            });

            #endregion
        }

        #region Helpers

        /// <summary>
        /// A project's budget lines with their actual and committed amounts and projections.
        /// </summary>
        static List<AccountingCodeBudgetLineItem> BudgetLines(Caller c, int projectId)
        {
            List<PurchaseOrderDetails> committed = Orders(c, projectId).Select(Details)
                .Where(o => o.PurchaseOrderStatusType != PurchaseOrderStatusType.Draft && o.PurchaseOrderStatusType != PurchaseOrderStatusType.Voided && o.PurchaseOrderStatusType != PurchaseOrderStatusType.Declined).ToList();
            List<AccountingCodeBudgetLineItem> lines = c.Store.Where("budgetLines", l => Store.Int(l, "ProjectId") == projectId).Select(l =>
            {
                AccountingCodeBudgetLineItem line = l.ToObject<AccountingCodeBudgetLineItem>();
                line.ActualAmount = Actuals(c, projectId, line.AccountingCodeId).Sum(a => (decimal?)a["Amount"] ?? 0);
                line.HasActualDetails = line.ActualAmount != 0;
                line.CommittedAmount = committed.SelectMany(o => o.PurchaseOrderLineItemsList).Where(i => i.CostCodeOId == line.AccountingCodeId).Sum(i => i.Total);
                if (line.RevisedBudgetAmount == 0) line.RevisedBudgetAmount = line.BudgetAmount;
                line.ProjectedTotalAmount = line.IsComplete ? line.ActualAmount : line.ActualAmount + line.ProjectedCostToCompleteAmount;
                line.DifferenceFromRevisedBudgetTotalAmount = line.RevisedBudgetAmount - line.ProjectedTotalAmount;
                line.BudgetLineList ??= new List<BudgetLineItem>();
                return line;
            }).ToList();
            // Each line's share of the projected total, in percent, and its projected cost per
            // unit of the project's area.
            decimal projected = lines.Sum(l => l.ProjectedTotalAmount);
            decimal area = (decimal?)c.Store.Find("projects", "ProjectId", projectId)?["SquareFeet"] ?? 0;
            lines.ForEach(l =>
            {
                l.ProjectedPortionOfTotalAmount = projected == 0 ? 0 : Math.Round(l.ProjectedTotalAmount * 100 / projected, 1);
                l.PricePerSquareAmount = area == 0 ? 0 : Math.Round(l.ProjectedTotalAmount / area, 2);
            });
            return lines;
        }

        static AccountingCodeBudgetLineItem Totals(List<AccountingCodeBudgetLineItem> lines) => new AccountingCodeBudgetLineItem
        {
            DisplayName = "Total",
            BudgetAmount = lines.Sum(l => l.BudgetAmount),
            RevisedBudgetAmount = lines.Sum(l => l.RevisedBudgetAmount),
            ActualAmount = lines.Sum(l => l.ActualAmount),
            CommittedAmount = lines.Sum(l => l.CommittedAmount),
            ProjectedCostToCompleteAmount = lines.Sum(l => l.ProjectedCostToCompleteAmount),
            ProjectedTotalAmount = lines.Sum(l => l.ProjectedTotalAmount),
            DifferenceFromRevisedBudgetTotalAmount = lines.Sum(l => l.DifferenceFromRevisedBudgetTotalAmount),
            BudgetLineList = new List<BudgetLineItem>()
        };

        static List<JObject> Actuals(Caller c, int projectId, int accountingCodeId)
        {
            return c.Store.Where("budgetActuals", a => Store.Int(a, "ProjectOId") == projectId && Store.Int(a, "AccountingCodeId") == accountingCodeId);
        }

        /// <summary>
        /// The purchase orders of a project the caller may see: partners only their own, issued ones.
        /// </summary>
        static List<JObject> Orders(Caller c, int projectId)
        {
            return c.Store.Where("purchaseOrders", o => Store.Int(o, "ProjectOId") == projectId && (!c.IsPartner
                    || (Store.Int(o, "ContractorPartnerOId") == c.UserId && o["PurchaseOrderStatusType"]?.ToObject<PurchaseOrderStatusType>() != PurchaseOrderStatusType.Draft)))
                .OrderBy(o => (long?)o["Number"] ?? 0).ToList();
        }

        static JObject Order(Caller c, int purchaseOrderId)
        {
            JObject order = c.Store.Find("purchaseOrders", "PurchaseOrderId", purchaseOrderId) ?? throw new ApiException(404);
            if (c.IsClient || !Orders(c, Store.Int(c.Project(Store.Int(order, "ProjectOId")), "ProjectId")).Contains(order)) throw new ApiException(404);
            return order;
        }

        /// <summary>
        /// A stored purchase order with its totals computed from its lines, bills and payments,
        /// its files and its latest comment.
        /// </summary>
        static PurchaseOrderDetails Details(JObject order)
        {
            PurchaseOrderDetails details = order.ToObject<PurchaseOrderDetails>();
            details.PurchaseOrderLineItemsList.ForEach(l => l.Total = l.Quantity * l.UnitCost);
            details.Total = details.PurchaseOrderLineItemsList.Sum(l => l.Total);
            details.IsCredit = details.Total < 0;
            details.BilledAmount = details.PurchaseOrderBillList.Sum(b => b.Total);
            details.UnBilledAmount = details.Total - details.BilledAmount;
            details.PaidAmountOrCreditUsed = details.PurchaseOrderPaymentList.Sum(p => p.Amount);
            details.UnPaidAmountOrRemainingBalance = details.BilledAmount - details.PaidAmountOrCreditUsed;
            details.ShouldShowPaymentsOrCreditsSection = details.PurchaseOrderPaymentList.Any();
            details.IsAccepted = details.PurchaseOrderStatusType == PurchaseOrderStatusType.Accepted || details.IsAccepted;
            details.CanBeDeleted = details.PurchaseOrderStatusType == PurchaseOrderStatusType.Draft;
            details.CanEditIssuedTo = details.PurchaseOrderStatusType == PurchaseOrderStatusType.Draft;
            details.DisplayName = $"{details.Prefix}{details.Number} {details.Title}".Trim();
            return details;
        }

        #endregion
    }
}
