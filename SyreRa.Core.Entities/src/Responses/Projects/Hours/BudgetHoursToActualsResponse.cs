/*
 * Pairs a view-permission flag, false by default, with hours data that starts as an empty
 * BudgetHoursToActuals rather than null.
 */
namespace SyreRa.Core.Entities.Responses.Projects.Hours
{
    public class BudgetHoursToActualsResponse
    {
        public bool CanViewBudgetHoursToActuals { get; set; } = false;
        public BudgetHoursToActuals BudgetHoursToActuals { get; set; } = new BudgetHoursToActuals();
    }
}
