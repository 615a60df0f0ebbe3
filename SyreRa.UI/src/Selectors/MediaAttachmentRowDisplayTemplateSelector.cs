/*
 * Picks the media row template by where the thumbnail comes from.
 */
using SyreRa.UI.Entities.DisplayModels.Defaults;
using Xamarin.Forms;

namespace SyreRa.UI.Selectors
{
    public class MediaAttachmentRowDisplayTemplateSelector : DataTemplateSelector
    {
        public DataTemplate TemplateWithByteSource { set; get; }
        public DataTemplate TemplateWithImageSourceUrl { set; get; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is not DefaultMediaAttachmentDisplayModel displayModel)
                return TemplateWithImageSourceUrl;

            // A model with ThumbnailImageWithBytes set uses the byte-source template; a null
            // thumbnail, or an item of another type, uses the URL template.
            return displayModel.ThumbnailImageWithBytes is null ? TemplateWithImageSourceUrl : TemplateWithByteSource;
        }
    }
}
