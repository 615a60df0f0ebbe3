/*
 * Adds media attachment data to the two-row item model; of its own members only the two image byte
 * arrays raise PropertyChanged, so they can be filled in after the row is bound.
 */
using System;
using SyreRa.Core.Entities.Enums;

namespace SyreRa.UI.Entities.DisplayModels.Defaults
{
    public class DefaultMediaAttachmentDisplayModel : DefaultTwoRowDisplayModel
    {
        byte[] _mainImageWithBytes;

        byte[] _thumbnailImageWithBytes;

        public string MediaThumbnailSource { get; set; }

        public SpecialFileType SpecialFileType { get; set; }

        public bool IsPhoto { get; set; }

        public int ProjectOrContractorId { get; set; }

        public DateTime UploadedDate { get; set; }

        /// <summary>
        /// Starts as Guid.Empty; nothing in this class ties it to IsNewlyUploadedMedia.
        /// </summary>
        public Guid NewlyUploadedMediaGuid { get; set; } = Guid.Empty;

        public bool IsNewlyUploadedMedia { get; set; }

        public string MediaExtension { get; set; } = string.Empty;

        /// <summary>
        /// Stores the array reference as given and notifies on each assignment; changing bytes
        /// inside the existing array raises nothing.
        /// </summary>
        public byte[] MainImageWithBytes
        {
            get => _mainImageWithBytes; set
            {
                _mainImageWithBytes = value;
                OnPropertyChanged();
            }
        }

        public byte[] ThumbnailImageWithBytes
        {
            get => _thumbnailImageWithBytes; set
            {
                _thumbnailImageWithBytes = value;
                OnPropertyChanged();
            }
        }

    }
}
