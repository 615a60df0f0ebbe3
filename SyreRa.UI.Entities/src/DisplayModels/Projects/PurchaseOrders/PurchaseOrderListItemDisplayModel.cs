/*
 * Extends the three-row default item with a purchase order's total, status, variance type, an
 * integer IssuedTo and a long Number, all plain auto-properties without change notification.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.UI.Entities.DisplayModels.Defaults;

namespace SyreRa.UI.Entities.DisplayModels.Projects.PurchaseOrders
{
    public class PurchaseOrderListItemDisplayModel : DefaultThreeRowDisplayModel
    {
        public decimal PurchaseOrderTotal { get; set; }


        public PurchaseOrderStatusType PurchaseOrderStatusType { get; set; }

        public PurchaseOrderVarianceType PurchaseOrderVarianceType { get; set; }

        public int IssuedTo { get; set; }

        public long Number { get; set; }
    }
}
