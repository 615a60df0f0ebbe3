/*
 * Returns UploadPhotoTemplate for a FileAttachment marked IsPhoto. Any other item, including a
 * non-photo attachment or another type, gets UploadFileTemplate.
 */
using SyreRa.Core.Entities.Responses.Comments;
using Xamarin.Forms;

namespace SyreRa.UI.Selectors.DeadEnds
{
    public class MediaTemplateSelector : DataTemplateSelector
    {
        public DataTemplate UploadPhotoTemplate { set; get; }
        public DataTemplate UploadFileTemplate { set; get; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is FileAttachment fileAttachment)
                if (fileAttachment.IsPhoto)
                {
                    return UploadPhotoTemplate;
                }
            return UploadFileTemplate;
        }
    }
}
