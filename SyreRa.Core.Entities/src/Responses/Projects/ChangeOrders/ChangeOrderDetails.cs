/*
 * Full content of one change order: dates, status, amounts, and an extra charge and a tax that
 * each carry their own cost code and revised budget. It also holds line items, text sections,
 * notification recipients, approvals and accounting settings. Many C# names differ from their JSON
 * keys through JsonProperty.
 */
using SyreRa.Core.Entities.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace SyreRa.Core.Entities.Responses.Projects.ChangeOrders
{
    public class ChangeOrderDetails
    {
        /// <summary>
        /// Binding follows the attribute strings, so renaming a C# property here is harmless but
        /// changing an attribute string breaks deserialization. The three completion and document
        /// dates are non-nullable and read DateTime.MinValue when unset.
        /// </summary>
        [JsonProperty("DocumentDate")]
        public DateTime CreatedDate { get; set; }
        public DateTime ContractDate { get; set; }
        [JsonProperty("NewCompletionDate")]
        public DateTime NewSubstantialCompletionDate { get; set; }
        [JsonProperty("PriorCompletionDate")]
        public DateTime PriorSubstantialCompletionDate { get; set; }
        [JsonProperty("ChangeOrderStatus")]
        public ChangeOrderStatusType Status { get; set; }
        public string InvoiceNumberInfo { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal SubTotal { get; set; }
        public string ExtraChargeDescription { get; set; }
        public decimal ExtraChargeAmount { get; set; }
        public int ExtraChargeTypeAssociationId { get; set; }
        public int ExtraChargeCostCodeId { get; set; }
        public string ExtraChargeCostCodeName { get; set; }
        public decimal ExtraChargeRevisedBudgetAmount { get; set; }
        /// <summary>
        /// Maps the JSON Previous fields onto the Other names used in code.
        /// </summary>
        [JsonProperty("PreviousApprovedChangeOrderNames")]
        public string OtherApprovedChangeOrderNames { get; set; }
        [JsonProperty("PreviousApprovedChangeOrderAmount")]
        public decimal OtherApprovedChangeOrderAmount { get; set; }
        public int TaxTypeAssociationId { get; set; } 
        public int TaxCostCodeId { get; set; }
        public string TaxCostCodeName { get; set; }
        public decimal TaxAmount { get; set; }
        public decimal TaxRate { get; set; }
        public string TaxName { get; set; }
        public decimal TaxRevisedBudgetAmount { get; set; }
        /// <summary>
        /// Collections start as empty lists and text fields start as string.Empty, so a new
        /// instance has no null lists or strings.
        /// </summary>
        public List<ChangeOrderLineItem> ChangeOrderLineItemList { get; set; } = new List<ChangeOrderLineItem>();
        /// <summary>
        /// Starts at -1 instead of the int default of 0.
        /// </summary>
        public int ChangeOrderOId { get; set; } = -1;
        [JsonProperty("ClosingText")]
        public string ClosingNotes { get; set; } = string.Empty;
        public bool ClearChoicesWhenDeclined { get; set; } = false;
        [JsonProperty("EffectOnCompletion")]
        public string EffectOnCompletionDateNotes { get; set; } = string.Empty;
        [JsonProperty("InternalMemo")]
        public string InternalMemoNotes { get; set; } = string.Empty;
        [JsonProperty("IntroText")]
        public string IntroNotes { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        [JsonProperty("Terms")]
        public string TermsNotes { get; set; } = string.Empty;
        [JsonProperty("NotificationRecipientsDTOList")]
        public List<AssignableUser> NotificationRecipients { get; set; } = new List<AssignableUser>();
        public List<ChangeOrderApproval> ApprovalList { get; set; } = new List<ChangeOrderApproval>();
        public string ContractorOtherInfo { get; set; } = string.Empty;
        public string PayPalEmail { get; set; } = string.Empty;

        /// <summary>
        /// Starts as a new config whose flags are false and whose display name is empty.
        /// </summary>
        public ChangeOrderAccountingConfig AccountingConfig { get; set; } = new ChangeOrderAccountingConfig();
    }
}
