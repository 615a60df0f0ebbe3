/*
 * Moves one purchase order to a new status type.
 */
using System;
using System.Runtime.Serialization;
using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Entities.Requests.Projects.PurchaseOrders
{
    public class UpdatePurchaseOrderStatusRequest : BaseRequest
    {
        [DataMember]
        public int PurchaseOrderId { get; set; }
        [DataMember]
        public PurchaseOrderStatusType PurchaseOrderUpdatedStatusType { get; set; }
        /// <summary>
        /// Carries the order's last-updated time with the change; if left unset it is
        /// DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime LastUpdatedDate { get; set; }
    }
}
