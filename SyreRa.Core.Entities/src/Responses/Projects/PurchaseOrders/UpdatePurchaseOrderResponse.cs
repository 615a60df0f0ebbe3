/*
 * Returns the OperationResult of updating a purchase order; Json.NET reads it from the key
 * OperationResultMobileData.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace SyreRa.Core.Entities.Responses.Projects.PurchaseOrders
{
    public class UpdatePurchaseOrderResponse
    {
        [DataMember]
        [JsonProperty(PropertyName = "OperationResultMobileData")]
        public OperationResult OperationResult { get; set; }
    }
}
