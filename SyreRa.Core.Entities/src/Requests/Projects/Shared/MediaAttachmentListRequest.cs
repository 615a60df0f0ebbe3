/*
 * Wraps a list of media attachments, sent under the JSON key FileAttachmentRequestDTOList.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SyreRa.Core.Entities.Requests.Projects.Shared
{
    public class MediaAttachmentListRequest : BaseRequest
    {
        [JsonProperty("FileAttachmentRequestDTOList")]
        public List<MediaAttachmentRequest> MediaAttachmentList { get; set; }
    }
}
