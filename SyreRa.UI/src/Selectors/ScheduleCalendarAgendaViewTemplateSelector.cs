/*
 * Marks calendar agenda tasks as completed or incomplete by progress.
 */
using SyreRa.UI.Entities.DisplayModels.Projects.ScheduleTasks;
using Xamarin.Forms;

namespace SyreRa.UI.Selectors
{
    public class ScheduleCalendarAgendaViewTemplateSelector : DataTemplateSelector
    {
        public DataTemplate CompletedScheduleTaskTemplate { set; get; }
        public DataTemplate IncompleteScheduleTaskTemplate { set; get; }

        /// <summary>
        /// Only a ScheduleCalendarItemDisplayModel with PercentComplete exactly 100 is completed;
        /// other percentages and other item types get IncompleteScheduleTaskTemplate.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
            => item is ScheduleCalendarItemDisplayModel displayModel && displayModel.PercentComplete == 100 ?
                CompletedScheduleTaskTemplate : IncompleteScheduleTaskTemplate;
    }
}
