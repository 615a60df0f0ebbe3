/*
 * Chooses the predecessor row template from the task's completion.
 */
using SyreRa.UI.Entities.DisplayModels.Projects.NewScheduleTasks;
using Xamarin.Forms;

namespace SyreRa.UI.Selectors.NewScheduleTasks
{
    public class NewScheduleTaskPredecessorTemplateSelector : DataTemplateSelector
    {
        public DataTemplate PredecessorTemplate { set; get; }
        public DataTemplate CompletedPredecessorTemplate { set; get; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is not ScheduleTaskPredecessorListItemDisplayModel displayModel)
                return null;

            // Only PercentComplete exactly 100 counts as completed; for example, 99 gets
            // PredecessorTemplate. Items of other types return null.
            return displayModel.PercentComplete == 100 ? CompletedPredecessorTemplate : PredecessorTemplate;
        }
    }
}
