/*
 * Carries the assignee, variance and status filter choices for purchase orders, each as a
 * selectable item, plus a flag for the add/edit purchase order page.
 */
using SyreRa.Components.DisplayModels;

namespace SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.PurchaseOrders
{
    public class PurchaseOrdersFilterDataTransfer
    {
        public SelectableItemDisplayModel Assignee { get; set; }

        public SelectableItemDisplayModel Variance { get; set; }

        public SelectableItemDisplayModel Status { get; set; }

        public bool IsFromAddEditPurchaseOrderPage { get; set; }
    }
}
