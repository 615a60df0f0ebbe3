/*
 * Holds one change order id that a caller sets and hands on when opening the change order details
 * page.
 */
namespace SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.ChangeOrders
{
    /// <summary>
    /// ChangeOrderId stays 0 until the caller sets it, since nothing here assigns it.
    /// </summary>
    public class ChangeOrderDetailsPageDataTransfer
    {
        /// <summary>
        /// The ChangeOrderId
        /// </summary>
        public int ChangeOrderId { set; get; }
    }
}
