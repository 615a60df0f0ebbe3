/*
 * Adds a ready-to-pay flag and a bill amount, without change notification, to the three-row
 * default item.
 */
using SyreRa.UI.Entities.DisplayModels.Defaults;

namespace SyreRa.UI.Entities.DisplayModels.Projects.PurchaseOrders
{
    public class PurchaseOrderBillItemDisplayModel : DefaultThreeRowDisplayModel
    {
        public bool IsReadyToPay { get; set; }

        public decimal Amount { get; set; }
    }
}
