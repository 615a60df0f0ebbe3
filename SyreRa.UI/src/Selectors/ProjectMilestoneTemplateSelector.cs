/*
 * Shows the full milestone template only when the display model's IsFullProgressSectionVisible is
 * true.
 */
using SyreRa.UI.Entities.DisplayModels.Projects;
using Xamarin.Forms;

namespace SyreRa.UI.Selectors
{
    public class ProjectMilestoneTemplateSelector : DataTemplateSelector
    {
        public DataTemplate FullMilestoneTemplate { set; get; }
        public DataTemplate PartialMilestoneTemplate { set; get; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Non-milestone items fall back to the partial template rather than null.
            if (item is not ProjectMilestoneDisplayModel displayModel)
                return PartialMilestoneTemplate;

            return displayModel.IsFullProgressSectionVisible ? FullMilestoneTemplate : PartialMilestoneTemplate;
        }
    }
}
