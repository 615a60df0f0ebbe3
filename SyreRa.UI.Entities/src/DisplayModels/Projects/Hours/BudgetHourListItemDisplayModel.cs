/*
 * Adds a decimal RemainingHours, without change notification, to the one-row default list item.
 */
using SyreRa.UI.Entities.DisplayModels.Defaults;

namespace SyreRa.UI.Entities.DisplayModels.Projects.Hours
{
    public class BudgetHourListItemDisplayModel : DefaultOneRowDisplayModel
    {
        public decimal RemainingHours { get; set; }
    }
}
