/*
 * Shows NewMediaTemplate only for DefaultMediaAttachmentDisplayModel items flagged
 * IsNewlyUploadedMedia. Every other item, including other types and null, falls through to
 * ExistingMediaTemplate.
 */
using SyreRa.UI.Entities.DisplayModels.Defaults;
using Xamarin.Forms;

namespace SyreRa.UI.Selectors.DeadEnds
{
    public class ExistingAndNewFileAttachmentListItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate NewMediaTemplate { set; get; }
        public DataTemplate ExistingMediaTemplate { set; get; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is DefaultMediaAttachmentDisplayModel displayModel)
                if (displayModel.IsNewlyUploadedMedia)
                {
                    return NewMediaTemplate;
                }
            return ExistingMediaTemplate;
        }
    }
}
