/*
 * Returns a project's purchase order summaries with financial view and edit rights, the default
 * terms text, the prefix feature flag, the last purchase order number, the signature default and
 * the notification flag.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SyreRa.Core.Entities.Responses.Projects.PurchaseOrders
{
    public class PurchaseOrderListResponse
    {
        /// <summary>
        /// Json.NET maps MobilePurchaseOrderList onto this list and
        /// MobileDefaultTermsAndConditionsText onto the terms string below.
        /// </summary>
        [JsonProperty(PropertyName = "MobilePurchaseOrderList")]
        public List<PurchaseOrderBasicInfo> PurchaseOrderList { get; set; }

        public bool CanUserViewFinancials { get; set; }

        public bool CanUserEditFinancials { get; set; }

        [JsonProperty(PropertyName = "MobileDefaultTermsAndConditionsText")]
        public string DefaultTermsAndConditionsByProject { get; set; }

        public bool IsPurchaseOrderPrefixFeatureEnabled { get; set; }

        public long LastPurchaseOrderNumber { get; set; }

        public bool DefaultRequireSignatureToAcceptSetting { get; set; }

        public bool IsPONotificationsEnabled { get; set; }
    }
}
