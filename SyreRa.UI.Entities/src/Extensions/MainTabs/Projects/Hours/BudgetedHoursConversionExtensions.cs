/*
 * Turns budgeted-hour responses into list display models, formatting hour values with the standard
 * numeric format N, which groups thousands and shows two decimals by default in the current
 * culture.
 */
using SyreRa.UI.Entities.DisplayModels.Projects.Hours;
using SyreRa.Core.Entities.Responses.Projects.Hours;

namespace SyreRa.UI.Entities.Extensions.MainTabs.Projects.Hours
{
    public static class BudgetedHoursConversionExtensions
    {
        public static BudgetHourListItemDisplayModel GetBudgetHourListItemDisplayModel(
            this BudgetHourDetails budgetHourDetails)
        {
            // ChevronText is the formatted text, e.g. 1234.5 becomes "1,234.50" under en-US, while
            // RemainingHours keeps the raw number alongside it.
            BudgetHourListItemDisplayModel budgetHourListItemDisplayModel = new BudgetHourListItemDisplayModel
            {
                PrimaryText = budgetHourDetails.AccountingCodeDisplayName,
                ChevronText = budgetHourDetails.RemainingHours.ToString("N"),
                ItemId = budgetHourDetails.CostCodeId,
                RemainingHours = budgetHourDetails.RemainingHours
            };
            return budgetHourListItemDisplayModel;
        }

        public static BudgetEstimatedHourDisplayModel GetBudgetEstimatedHourDisplayModel(
            this BudgetHourSelection budgetHourSelection)
        {
            // Original and revised hours are formatted the same way; ItemId comes from
            // SelectionId.
            BudgetEstimatedHourDisplayModel budgetEstimatedHourDisplayModel = new BudgetEstimatedHourDisplayModel
            {
                SpecSelectionName = budgetHourSelection.SelectionDisplayName,
                OriginalHoursText = budgetHourSelection.OriginalHours.ToString("N"),
                RevisedHoursText = budgetHourSelection.RevisedHours.ToString("N"),
                ItemId = budgetHourSelection.SelectionId
            };
            return budgetEstimatedHourDisplayModel;
        }
    }
}
