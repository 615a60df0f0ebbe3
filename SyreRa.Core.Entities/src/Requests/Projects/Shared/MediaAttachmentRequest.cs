/*
 * Describes one file to upload: raw bytes, name, description, labels, association type, and
 * visibility for client users and for partner users. It does not derive from BaseRequest, so it
 * carries no contractor or user fields of its own.
 */
using System;
using System.Collections.Generic;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Projects.Shared;
using Newtonsoft.Json;

namespace SyreRa.Core.Entities.Requests.Projects.Shared
{
    public class MediaAttachmentRequest
    {
        /// <summary>
        /// Json.NET writes a byte array as a base64 string.
        /// </summary>
        public byte[] FileContentBytes { get; set; }
        public string FileName { get; set; }
        public MediaVisibilityType ClientUserFileVisibilityType { get; set; }

        [JsonProperty("MobileLabelDtoList")]
        public List<MediaLabels> MediaLabelList { get; set; }

        public MediaVisibilityType PartnerUserFileVisibilityType { get; set; }
        [JsonProperty("FileAttachmentGuid")]
        public Guid MediaAttachmentGuid { get; set; }
        public MediaAssociationType FileAssociationType { get; set; }
        public string Description { get; set; }
    }
}
