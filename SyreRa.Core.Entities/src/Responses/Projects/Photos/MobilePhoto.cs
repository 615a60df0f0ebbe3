/*
 * Describes one photo file by id, file and thumbnail names and URLs, a description, a
 * SpecialFileType and its MediaLabels; the full-size and thumbnail entries are separate fields,
 * and Labels stays null unless it is filled.
 */
using System.Collections.Generic;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Projects.Shared;

namespace SyreRa.Core.Entities.Responses.Projects.Photos
{
    public class MobilePhoto
    {
        public int FileOid { get; set; }
        public string FileName { get; set; }
        public string ThumbnailFileName { get; set; }
        public string Url { get; set; }
        public string ThumbnailUrl { get; set; }
        public string Description { get; set; }
        public SpecialFileType SpecialFileType { get; set; }
        public List<MediaLabels> Labels { get; set; }
    }
}
