/*
 * Bundles what an add or edit purchase order page needs. That is the order id and its number,
 * which is a long rather than an int, the default terms and signature setting, and flags for the
 * add-new path, the prefix feature, financial edit rights and notifications.
 */
namespace SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.PurchaseOrders
{
    public class AddEditPurchaseOrderDataTransfer
    {
        public bool IsFromAddNewPurchaseOrder { get; set; }

        public int PurchaseOrderId { get; set; }

        public string DefaultTermsAndConditions { get; set; }

        public long PurchaseOrderNumber { get; set; }

        public bool IsPurchaseOrderPrefixFeatureEnabled { get; set; }

        public bool DefaultRequireSignatureToAcceptSetting { get; set; }

        public bool CanUserEditFinancials { get; set; }

        public bool IsPONotificationsEnabled { get; set; }
    }
}
