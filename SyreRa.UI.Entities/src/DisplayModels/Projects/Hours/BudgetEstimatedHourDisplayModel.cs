/*
 * Carries one estimated-hours row with original and revised hours as ready-made text; it derives
 * from ObservableObject, but its auto-properties raise no change notifications.
 */
using MvvmHelpers;

namespace SyreRa.UI.Entities.DisplayModels.Projects.Hours
{
    public class BudgetEstimatedHourDisplayModel : ObservableObject
    {
        public int ItemId { get; set; }

        public string SpecSelectionName { get; set; }

        public string OriginalHoursText { get; set; }

        public string RevisedHoursText { get; set; }
    }
}
