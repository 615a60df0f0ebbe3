/*
 * Describes one bill applied to a purchase order, linked by PurchaseOrderId and identified by
 * PurchaseOrderBillId, with its number, date, total, who applied it, and accounting-system push
 * and sync fields. BillDate is a DateTime but PaidDate is a string, so the two need different
 * handling when they are read or shown.
 */
using System;
using System.Runtime.Serialization;

namespace SyreRa.Core.Entities.Responses.Projects.PurchaseOrders
{
    public class PurchaseOrderBill
    {
        [DataMember]
        public string AccountingSystemId { get; set; }

        [DataMember]
        public int BillAppliedByUserId { get; set; }

        [DataMember]
        public DateTime BillDate { get; set; }

        [DataMember]
        public string BillNumber { get; set; }

        [DataMember]
        public bool IncompleteSetupForPushToAccountingSystem { get; set; }

        [DataMember]
        public bool IsReadyToPay { get; set; }

        [DataMember]
        public string PaidDate { get; set; }

        [DataMember]
        public int PurchaseOrderBillId { get; set; }

        [DataMember]
        public int PurchaseOrderId { get; set; }

        [DataMember]
        public bool PushToAccountingSystem { get; set; }

        [DataMember]
        public int SyncStatusId { get; set; }

        [DataMember]
        public decimal Total { get; set; }
    }
}
