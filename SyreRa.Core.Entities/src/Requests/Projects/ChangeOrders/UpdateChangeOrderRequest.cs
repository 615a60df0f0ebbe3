/*
 * Sends edited change order details and file attachments for the project inherited from
 * ProjectBaseRequest, along with whether to release the change order.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using SyreRa.Core.Entities.Responses.Comments;
using SyreRa.Core.Entities.Responses.Projects.ChangeOrders;
using Newtonsoft.Json;

namespace SyreRa.Core.Entities.Requests.Projects.ChangeOrders
{
    public class UpdateChangeOrderRequest : ProjectBaseRequest
    {
        [DataMember]
        public ChangeOrderDetails ChangeOrderDetails { get; set; }

        [DataMember]
        public List<FileAttachment> FileAttachmentList { get; set; }

        /// <summary>
        /// Defaults to false, so the change order is not released unless the caller sets this.
        /// </summary>
        [DataMember]
        public bool ShouldReleaseChangeOrder { get; set; }
    }
}
