/*
 * Lists a project's purchase orders filtered by status type, variance type and contractor partner.
 */
using System.Runtime.Serialization;
using SyreRa.Core.Entities.Enums;
using Newtonsoft.Json;

namespace SyreRa.Core.Entities.Requests.Projects.PurchaseOrders
{
    public class PurchaseOrdersListRequest : BaseRequest
    {
        [DataMember]
        public int ProjectId { get; set; }
        [DataMember]
        public PurchaseOrderStatusType PurchaseOrderStatusType { get; set; }
        [DataMember]
        public PurchaseOrderVarianceType PurchaseOrderVariance { get; set; }
        /// <summary>
        /// Spelled with a capital ID, and Json.NET writes that spelling as the key by default.
        /// </summary>
        [DataMember]
        public int ContractorPartnerID { get; set; }
        /// <summary>
        /// The only property here without DataMember; it defaults to false.
        /// </summary>
        public bool CanViewDraftPurchaseOrdersWithNegativeLineItemAmounts { get; set; }
    }
}
