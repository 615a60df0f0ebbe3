/*
 * Returns the OperationResult of deleting a purchase order, which Json.NET maps to and from the
 * key OperationResultMobileData.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace SyreRa.Core.Entities.Responses.Projects.PurchaseOrders
{
    public class DeletePurchaseOrderResponse
    {
        [DataMember]
        [JsonProperty(PropertyName = "OperationResultMobileData")]
        public OperationResult OperationResult { get; set; }
    }
}
