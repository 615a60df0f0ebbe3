namespace SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.ChangeOrders
{
    /// <summary>
    /// Represents data required when navigated to ChangeOrderApprovalSignaturePage.
    /// </summary>
    public class ChangeOrderApprovalSignaturePageDataTransfer
    {
        /// <summary>
        /// The ChangeOrderId
        /// </summary>
        public int ChangeOrderId { set; get; }

        /// <summary>
        /// The ChangeOrderTitle
        /// </summary>
        public string ChangeOrderTitle { set; get; }

        /// <summary>
        /// The contains files for approval
        /// </summary>
        public bool ContainsApprovedFiles { get; set; }
    }
}
