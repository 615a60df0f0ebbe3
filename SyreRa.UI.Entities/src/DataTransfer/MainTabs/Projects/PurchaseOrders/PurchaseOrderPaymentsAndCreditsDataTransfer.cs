/*
 * Passes a single list that may hold purchase order payments or credits, together with the title
 * to show on the page.
 */
using System.Collections.Generic;
using SyreRa.Core.Entities.Responses.Projects.PurchaseOrders;

namespace SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.PurchaseOrders
{
    public class PurchaseOrderPaymentsAndCreditsDataTransfer
    {
        public List<PurchaseOrderPayment> PaymentOrCreditList { get; set; }

        public string PageTitle { get; set; }
    }
}
