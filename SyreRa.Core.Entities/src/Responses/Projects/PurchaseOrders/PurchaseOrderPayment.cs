/*
 * Records one payment on a purchase order: amount, date, notes, who applied it, and the ids of the
 * order, the bill it belongs to and the payment itself.
 */
using System;
using System.Runtime.Serialization;

namespace SyreRa.Core.Entities.Responses.Projects.PurchaseOrders
{
    public class PurchaseOrderPayment
    {
        [DataMember]
        public decimal Amount { get; set; }

        [DataMember]
        public string Notes { get; set; }

        [DataMember]
        public int PaymentAppliedByUserId { get; set; }

        [DataMember]
        public DateTime PaymentDate { get; set; }

        [DataMember]
        public int PurchaseOrderBillId { get; set; }

        [DataMember]
        public int PurchaseOrderId { get; set; }

        [DataMember]
        public int PurchaseOrderPaymentId { get; set; }
    }
}
