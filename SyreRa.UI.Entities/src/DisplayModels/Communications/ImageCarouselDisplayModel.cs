/*
 * Holds the image attachments for a carousel and the index of the selected one, as plain
 * properties that raise no change events.
 */
using System.Collections.Generic;
using SyreRa.Core.Entities.Responses.Comments;
using MvvmHelpers;

namespace SyreRa.UI.Entities.DisplayModels.Communications
{
    public class ImageCarouselDisplayModel : ObservableObject
    {
        public List<FileAttachment> Images { get; set; }
        public int SelectedImageIndex { get; set; }
    }
}
