/*
 * Uses LoadFromByteArrayTemplate only for a FileAttachment whose LoadFromByteArray is true. Every
 * other item, of any type, falls through to LoadFromURLTemplate.
 */
using SyreRa.Core.Entities.Responses.Comments;
using Xamarin.Forms;

namespace SyreRa.UI.Selectors.DeadEnds
{
    public class ImageCarouselTemplateSelector : DataTemplateSelector
    {
        public DataTemplate LoadFromURLTemplate { set; get; }
        public DataTemplate LoadFromByteArrayTemplate { set; get; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is FileAttachment fileAttachment)
                if (fileAttachment.LoadFromByteArray)
                {
                    return LoadFromByteArrayTemplate;
                }
            return LoadFromURLTemplate;
        }
    }
}
