/*
 * Holds the full detail of one purchase order: header text and terms, acceptance and signature
 * data, status and permission flags, line items, bills, payments, attachments, the latest comment,
 * notification recipients and money totals. Many properties carry JsonProperty names that differ
 * from their C# names, so renaming a property leaves the payload unchanged, but editing an
 * attribute changes it.
 */
using SyreRa.Core.Entities.Enums;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SyreRa.Core.Entities.Responses.Comments;
using Newtonsoft.Json;

namespace SyreRa.Core.Entities.Responses.Projects.PurchaseOrders
{
    public class PurchaseOrderDetails
    {
        /// <summary>
        /// Sets defaults before any deserializer assigns values, so fields missing from a payload
        /// keep these placeholders instead of null or zero.
        /// </summary>
        public PurchaseOrderDetails()
        {
            FileAttachmentList = new List<FileAttachment>();
            PurchaseOrderLineItemsList = new List<PurchaseOrderLineItem>();
            PurchaseOrderBillList = new List<PurchaseOrderBill>();
            PurchaseOrderPaymentList = new List<PurchaseOrderPayment>();
            // The chained assignment gives each of the ten listed strings string.Empty; Title,
            // AcceptSignatureFileUri and AssociatedPurchaseOrderName are not in the chain and stay
            // null.
            Exclusions = Inclusions = TermsConditions = AcceptedByFirstName = AcceptedByLastName = DisplayName =
                Notes = ScopeOfWork = IssuedTo = Prefix = string.Empty;
            // All four dates share the 1 January 1753 placeholder rather than DateTime.MinValue,
            // so a check for an unset date must compare against that value.
            DeclinedDate = ApprovedDate = CreatedDate = UpdatedDate = new DateTime(1753, 1, 1);
            // Five ids start at -1, while ProjectOId and PurchaseOrderId are not listed and keep
            // the int default of 0, so the two groups use different unset values.
            ContractorPartnerId = UpdatedById = CreatedById = CreatedFromBidRequestId = AssociatedPurchaseOrderId = -1;
            NotificationRecipients = new List<AssignableUser>();
        }

        [DataMember]
        public string AcceptedByFirstName { get; set; }

        [DataMember]
        public string AcceptedByLastName { get; set; }

        [DataMember]
        public string AcceptSignatureFileUri { get; set; }

        [DataMember]
        public DateTime ApprovedDate { get; set; }

        [DataMember]
        public UserType AcceptedByUserType { get; set; }

        [DataMember]
        [JsonProperty(PropertyName = "IsPOAccepted")]
        public bool IsAccepted { get; set; }

        /// <summary>
        /// The payload keys Billed and Unbilled fill BilledAmount and UnBilledAmount; both arrive
        /// as sent and are not derived here from Total or the bill list.
        /// </summary>
        [DataMember]
        [JsonProperty(PropertyName = "Billed")]
        public decimal BilledAmount { get; set; }

        [DataMember]
        public bool CanRevertToDraft { get; set; }

        [DataMember]
        public bool CanBeDeleted { get; set; }

        [DataMember]
        public bool CanEditIssuedTo { get; set; }

        [DataMember]
        [JsonProperty(PropertyName = "ContractorPartnerOId")]
        public int ContractorPartnerId { get; set; }

       /// <summary>
       /// CreatedById and CreatedDate carry no DataMember attribute, but Json.NET still serializes
       /// them because they are public properties.
       /// </summary>
       public int CreatedById { get; set; }

        public DateTime CreatedDate { get; set; }

        [DataMember]
        public int CreatedFromBidRequestId { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public DateTime DeclinedDate { get; set; }

        [DataMember]
        public string Exclusions { get; set; }

        /// <summary>
        /// The payload key HumanCommentCount fills this count; LatestComment has no such mapping
        /// and stays null unless it is sent.
        /// </summary>
        [DataMember]
        [JsonProperty(PropertyName = "HumanCommentCount")]
        public int CommentCount { get; set; }

        [DataMember]
        public string Inclusions { get; set; }

        [DataMember]
        public bool IsVariance { get; set; }

        [DataMember]
        public string IssuedTo { get; set; }

        [DataMember]
        [JsonProperty(PropertyName = "ContractorPartnerEmailExists")]
        public bool DoesContractorPartnerEmailExist { get; set; }

        [DataMember]
        [JsonProperty(PropertyName = "SendByEmail")]
        public bool SendEmailToContractorPartner { get; set; }

        [DataMember]
        public string Notes { get; set; }

        [DataMember]
        public long Number { get; set; }

        [DataMember]
        public string Prefix { get; set; }

        [DataMember]
        public int ProjectOId { get; set; }

        [DataMember]
        public PurchaseOrderStatusType PurchaseOrderStatusType { get; set; }

        [DataMember]
        public int PurchaseOrderId { get; set; }

        [DataMember]
        public bool RequireSignatureToAccept { get; set; }

        [DataMember]
        public string ScopeOfWork { get; set; }

        [DataMember]
        public string TermsConditions { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public decimal Total { get; set; }

        [DataMember]
        public int UpdatedById { get; set; }

        [DataMember]
        public DateTime UpdatedDate { get; set; }

        [DataMember]
        public List<PurchaseOrderLineItem> PurchaseOrderLineItemsList { get; set; }

        [DataMember]
        public List<PurchaseOrderBill> PurchaseOrderBillList { get; set; }

        [DataMember]
        public List<FileAttachment> FileAttachmentList { get; set; }
        public Comment LatestComment { get; set; }

        [DataMember]
        [JsonProperty(PropertyName = "Unbilled")]
        public decimal UnBilledAmount { get; set; }

        [DataMember]
        public bool ShouldShowPaymentsOrCreditsSection { get; set; }

        [DataMember]
        public bool IsCredit { get; set; }

        /// <summary>
        /// The payload keys PaymentsTotal and RemainingBalance fill this amount and the next one;
        /// nothing here derives either from PurchaseOrderPaymentList.
        /// </summary>
        [DataMember]
        [JsonProperty(PropertyName = "PaymentsTotal")]
        public decimal PaidAmountOrCreditUsed { get; set; }

        [DataMember]
        [JsonProperty(PropertyName = "RemainingBalance")]
        public decimal UnPaidAmountOrRemainingBalance { get; set; }

        [DataMember]
        public List<PurchaseOrderPayment> PurchaseOrderPaymentList { get; set; }

        [DataMember]
        public int AssociatedPurchaseOrderId { get; set; }

        [DataMember]
        public string AssociatedPurchaseOrderName { get; set; }

        [DataMember]
        public List<AssignableUser> NotificationRecipients { get; set; }
    }
}
