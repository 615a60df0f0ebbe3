/*
 * Summarizes a purchase order for a list: title, display name, who it is issued to, status,
 * variance type, total, and its number with prefix.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities;
using Newtonsoft.Json;

namespace SyreRa.Core.Entities.Responses.Projects.PurchaseOrders
{
  public class PurchaseOrderBasicInfo
    {
        public string DisplayName { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// Json.NET maps this property to ContractorPartnerOID, so the payload key differs from the
        /// property name in both spelling and suffix.
        /// </summary>
        [JsonProperty(PropertyName = "ContractorPartnerOID")]
        public int ContractorPartnerID { get; set; }

        public string IssuedTo { get; set; }

        public PurchaseOrderVarianceType PurchaseOrderVariance { get; set; }

        public PurchaseOrderStatusType PurchaseOrderStatusType { get; set; }

        public decimal Total { get; set; }
        public long Number { get; set; }
        public string Prefix { get; set; }
        public int PurchaseOrderId { get; set; }
    }
}
