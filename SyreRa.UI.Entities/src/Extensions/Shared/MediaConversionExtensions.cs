/*
 * Builds the row display model for a file attachment from a comments response, carrying over
 * identifiers, thumbnail URL, raw image and thumbnail bytes and upload details.
 */
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Responses.Comments;
using SyreRa.UI.Entities.DisplayModels.Defaults;

namespace SyreRa.UI.Entities.Extensions.Shared
{
    public static class MediaConversionExtensions
    {
        /// <summary>
        /// A non-null secondaryText replaces the attachment's description, even when it is an empty
        /// string. The size in kilobytes is shown through ToMegaBytes with a two-decimal format,
        /// and a null file extension becomes an empty string.
        /// </summary>
        public static DefaultMediaAttachmentDisplayModel GetMediaAttachmentDisplayModel(this FileAttachment fileAttachment, bool isNewlyUploadedMedia = false, string secondaryText = null)
        {
            return new DefaultMediaAttachmentDisplayModel()
            {
                ItemId = fileAttachment.UserFileOId,
                PrimaryText = fileAttachment.FileAttachmentName,
                SecondaryText = secondaryText ?? fileAttachment.Description,
                MediaThumbnailSource = fileAttachment.ThumbNailFileUrl,
                ChevronText = fileAttachment.SizeKB.ToMegaBytes("0.00"),
                SpecialFileType = fileAttachment.SpecialFileType,
                ProjectOrContractorId = fileAttachment.StorageLevelOId,
                IsPhoto = fileAttachment.IsPhoto,
                IsNewlyUploadedMedia = isNewlyUploadedMedia,
                UploadedDate = fileAttachment.UploadDate,
                MainImageWithBytes = fileAttachment.DataArray,
                NewlyUploadedMediaGuid = fileAttachment.FileAttachmentGuid,
                MediaExtension = fileAttachment.FileExtension ?? string.Empty,
                ThumbnailImageWithBytes = fileAttachment.ThumbnailDataArray
            };
        }
    }
}
