/*
 * Describes one attached file or photo: its names and links, size, upload date, per-audience
 * visibility, labels and storage fields, plus local paths and byte data. The attributes give it
 * different shapes in JSON and in LiteDB, so each property's attributes decide where its value
 * travels.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Projects.Shared;
using LiteDB;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace SyreRa.Core.Entities.Responses.Comments
{
    public class FileAttachment
    {
        public string FileAttachmentName { get; set; }
        public string FileAttachmentUrl { get; set; }
        public bool IsPhoto { get; set; }
        public string ThumbNailFileUrl { get; set; }
        public string Description { get; set; }
        public int SizeKB { get; set; }
        public int UserFileOId { get; set; }
        public DateTime UploadDate { get; set; }
        public SpecialFileType SpecialFileType { get; set; }
        public string FileExtension { get; set; }
        /// <summary>
        /// BsonIgnore keeps the raw bytes out of LiteDB documents. They are still written to JSON,
        /// because this property has no JsonIgnore.
        /// </summary>
        [BsonIgnore]
        public byte[] DataArray { get; set; }
        public Guid FileAttachmentGuid { get; set; }
        public bool IsDeleted { get; set; }
        public MediaVisibilityType ClientUserFileVisibilityType { get; set; }
        public MediaVisibilityType PartnerUserFileVisibilityType { get; set; }
        /// <summary>
        /// Read and written under the JSON key MobileLabelDtoList.
        /// </summary>
        [JsonProperty("MobileLabelDtoList")]
        public List<MediaLabels> MediaLabelList { get; set; }
        public MediaAssociationType FileAssociationType { get; set; }
        public long FileServiceLocationType { get; set; }
        public long FileType { get; set; }
        public long StorageLevelType { get; set; }
        public string TempFileName { get; set; }
        public bool IsViewableByClients { get; set; }
        public bool IsViewableByTradePartners { get; set; }
        public int StorageLevelOId { get; set; }
        /// <summary>
        /// The four JsonIgnore properties are never read from or written to JSON. LiteDB still
        /// stores them, including the thumbnail bytes.
        /// </summary>
        [JsonIgnore]
        public string LocalMainFileStoragePath { get; set; }
        [JsonIgnore]
        public string LocalThumbnailStoragePath { get; set; }
        [JsonIgnore]
        public byte[] ThumbnailDataArray { get; set; }
        [JsonIgnore]
        public bool LoadFromByteArray { get; set; }
    }
}
