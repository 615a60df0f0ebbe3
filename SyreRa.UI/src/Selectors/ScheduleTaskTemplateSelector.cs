/*
 * Selects a schedule task row by the user type of the item.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.UI.Entities.DisplayModels.Projects.ScheduleTasks;
using Xamarin.Forms;

namespace SyreRa.UI.Selectors
{
    public class ScheduleTaskTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ContractorTemplate { set; get; }
        public DataTemplate PartnerTemplate { set; get; }
        public DataTemplate ClientTemplate { set; get; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is not ScheduleTaskItemDisplayModel scheduleTaskItemDisplayModel)
                return null;

            // Contractor, Partner and Client each map to their own template; any other user type,
            // or an item that is not ScheduleTaskItemDisplayModel, returns null.
            return scheduleTaskItemDisplayModel.UserType switch
            {
                UserType.Contractor => ContractorTemplate,
                UserType.Partner => PartnerTemplate,
                UserType.Client => ClientTemplate,
                _ => null,
            };
        }
    }
}
