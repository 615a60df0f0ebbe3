using SyreRa.Core.Entities.Responses.Comments;
using System.Collections.Generic;

namespace SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.ChangeOrders
{
    /// <summary>
    /// Navigation data for the change order approval files page. FilesToApprove has no initializer,
    /// so it is null unless set.
    /// </summary>
    public class ChangeOrderApprovalFilesPageDataTransfer
    {
        /// <summary>
        /// Gets or sets files to approve
        /// </summary>
        public List<FileAttachment> FilesToApprove { set; get; }

        /// <summary>
        /// The ChangeOrderId
        /// </summary>
        public int ChangeOrderId { set; get; }

        /// <summary>
        /// The ChangeOrderTitle
        /// </summary>
        public string ChangeOrderTitle { set; get; }
    }
}
