/*
 * Selects a new-schedule task row by user type and completion status, giving a separate completed
 * variant for each of contractor, partner and client.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.UI.Entities.DisplayModels.Projects.NewScheduleTasks;
using Xamarin.Forms;

namespace SyreRa.UI.Selectors.NewScheduleTasks
{
    public class NewScheduleTaskTemplateSelector : ScheduleTaskDetailsTemplateSelector
    {
        public DataTemplate ContractorTemplate { set; get; }
        public DataTemplate PartnerTemplate { set; get; }
        public DataTemplate ClientTemplate { set; get; }
        public DataTemplate CompletedClientTemplate { set; get; }
        public DataTemplate CompletedContractorTemplate { set; get; }
        public DataTemplate CompletedPartnerTemplate { set; get; }

        /// <summary>
        /// Overrides the inherited ScheduleTaskDetailsTemplateSelector logic without calling base,
        /// so the inherited template properties play no part in this selection.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is not NewScheduleTaskItemDisplayModel scheduleTaskItemDisplayModel)
                return null;

            // Only TaskItemDisplayStatus.Completed selects the completed variant; any other status
            // keeps the normal one. For example, a Partner item marked Completed gets
            // CompletedPartnerTemplate. User types outside these three, and non-matching items,
            // return null.
            return scheduleTaskItemDisplayModel.UserType switch
            {
                UserType.Contractor => scheduleTaskItemDisplayModel.TaskItemDisplayStatus != TaskItemDisplayStatus.Completed ? ContractorTemplate : CompletedContractorTemplate,
                UserType.Partner => scheduleTaskItemDisplayModel.TaskItemDisplayStatus != TaskItemDisplayStatus.Completed ? PartnerTemplate : CompletedPartnerTemplate,
                UserType.Client => scheduleTaskItemDisplayModel.TaskItemDisplayStatus != TaskItemDisplayStatus.Completed ? ClientTemplate : CompletedClientTemplate,
                _ => null,
            };
        }
    }
}
