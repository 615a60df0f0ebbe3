/*
 * Renders blank placeholder projects with EmptyTemplate and real projects with ProjectTemplate.
 */
using SyreRa.UI.Entities.DisplayModels.Projects;
using Xamarin.Forms;

namespace SyreRa.UI.Selectors
{
    public class ProjectTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ProjectTemplate { set; get; }
        public DataTemplate EmptyTemplate { set; get; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Items that are not ProjectItemDisplayModel return null.
            if (item is not ProjectItemDisplayModel displayModel)
                return null;

            return displayModel.IsBlankPlaceholder ? EmptyTemplate : ProjectTemplate;
        }
    }
}
