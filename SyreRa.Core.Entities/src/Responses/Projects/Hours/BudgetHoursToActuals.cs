/*
 * Bundles hour totals with the per-entry BudgetHourDetails behind them; the list starts empty, and
 * nothing here keeps the totals in step with the list.
 */
using System.Collections.Generic;

namespace SyreRa.Core.Entities.Responses.Projects.Hours
{
    public class BudgetHoursToActuals
    {
        public decimal ActualHoursTotal { get; set; }
        public decimal OriginalHoursTotal { get; set; }
        public decimal RemainingHoursTotal { get; set; }
        public decimal RevisedHoursTotal { get; set; }
        public List<BudgetHourDetails> BudgetHourList { get; set; } = new List<BudgetHourDetails>();
    }
}
