/*
 * Upload response pairing uploaded file attachments with an OperationResult, mapped from the JSON
 * fields fileUploadResultList and OperationResultMobileDTO.
 */
using SyreRa.Core.Entities.Responses.Comments;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SyreRa.Core.Entities.Responses.Projects.Shared
{
    public class MediaAttachmentListResponse
    {
        [JsonProperty("fileUploadResultList")]
        public List<FileAttachment> FileUploadResultList { get; set; }

        [JsonProperty("OperationResultMobileDTO")]
        public OperationResult OperationResult { get; set; }
    }
}
