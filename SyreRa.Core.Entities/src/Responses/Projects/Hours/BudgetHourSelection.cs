/*
 * Gives one selection's share of budget hours, original and revised; SelectionId starts at -1 and
 * the name starts empty.
 */
namespace SyreRa.Core.Entities.Responses.Projects.Hours
{
    public class BudgetHourSelection
    {
        public int SelectionId { get; set; } = -1;
        public string SelectionDisplayName { get; set; } = "";
        public decimal OriginalHours { get; set; }
        public decimal RevisedHours { get; set; }
    }
}
