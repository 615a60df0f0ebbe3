/*
 * Returns EmptyTemplate only for a SelectableItemDisplayModel with IsEmpty set. All other items,
 * including other types, get MediaLabelTemplate.
 */
using SyreRa.Components.DisplayModels;
using Xamarin.Forms;

namespace SyreRa.UI.Selectors.DeadEnds
{
    public class MediaLabelTemplateSelector : DataTemplateSelector
    {
        public DataTemplate MediaLabelTemplate { set; get; }
        public DataTemplate EmptyTemplate { set; get; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is SelectableItemDisplayModel selectableItemDisplayModel)
                if (selectableItemDisplayModel.IsEmpty)
                {
                    return EmptyTemplate;
                }
            return MediaLabelTemplate;
        }
    }
}
