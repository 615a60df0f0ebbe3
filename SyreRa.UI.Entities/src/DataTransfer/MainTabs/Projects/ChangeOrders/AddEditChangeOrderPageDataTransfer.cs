namespace SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.ChangeOrders
{
    /// <summary>
    /// Navigation data for the add/edit change order page, including whether a draft is opened.
    /// </summary>
    public class AddEditChangeOrderPageDataTransfer
    {
        /// <summary>
        /// The ChangeOrderId
        /// </summary>
        public int ChangeOrderId { set; get; }

        /// <summary>
        /// In the case when a draft change order is opened, then this property is true.
        /// </summary>
        public bool IsDraftChangeOrder { set; get; }
    }
}
