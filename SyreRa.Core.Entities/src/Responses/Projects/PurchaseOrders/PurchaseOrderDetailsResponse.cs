/*
 * Wraps one PurchaseOrderDetails, which Json.NET maps to the key MobilePurchaseOrderDto, together
 * with the user's view and edit rights on financials, the default for requiring a signature to
 * accept, and whether purchase order notifications are on.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace SyreRa.Core.Entities.Responses.Projects.PurchaseOrders
{
    public class PurchaseOrderDetailsResponse
    {
        [DataMember]
        [JsonProperty(PropertyName = "MobilePurchaseOrderDto")]
        public PurchaseOrderDetails PurchaseOrderDetails { get; set; }

        [DataMember]
        public bool CanUserViewFinancials { get; set; }

        [DataMember]
        public bool CanUserEditFinancials { get; set; }

        [DataMember]
        public bool DefaultRequireSignatureToAcceptSetting { get; set; }

        [DataMember]
        public bool IsPONotificationsEnabled { get; set; }
    }
}
