/*
 * Chooses the project list header template; it handles both group objects and single project items
 * passed as the item.
 */
using SyreRa.UI.Entities.DisplayModels.Projects;
using MvvmHelpers;
using Xamarin.Forms;

namespace SyreRa.UI.Selectors
{
    public class ProjectsGroupHeaderTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ProjectsGroupTemplate { set; get; }
        public DataTemplate EmptyGroupTemplate { set; get; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // A group whose string key is exactly "emptyheader" (case-sensitive) gets the empty
            // header.
            if (item is Grouping<string, ProjectItemDisplayModel> grouping && grouping.Key == "emptyheader")
                return EmptyGroupTemplate;

            // A blank placeholder project also gets the empty header; every other item, of any
            // type, gets ProjectsGroupTemplate.
            return item is ProjectItemDisplayModel projectItemDisplayModel && projectItemDisplayModel.IsBlankPlaceholder ? EmptyGroupTemplate : ProjectsGroupTemplate;
        }
    }
}
