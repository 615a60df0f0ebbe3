/*
 * Passes one purchase order line item to a view, add or edit page with its line item state,
 * whether the order is a variance order, and whether the item is empty.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Projects.PurchaseOrders;

namespace SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.PurchaseOrders
{
    public class ViewAddEditPurchaseOrderLineItemDataTransfer
    {
        public bool IsVariancePO { get; set; }

        public PurchaseOrderLineItem PurchaseOrderLineItem { get; set; }

        public PurchaseOrderLineItemState LineItemState { get; set; }

        public bool IsEmptyItem { get; set; }
    }
}
