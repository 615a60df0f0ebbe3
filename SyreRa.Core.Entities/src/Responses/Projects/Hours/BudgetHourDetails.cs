/*
 * Holds one budget-hour entry: original, revised, actual and remaining hours, its accounting code
 * name, and an hour split per selection. The id fields start at -1, Notes starts as an empty
 * string and the selection list starts empty, so a fresh instance can be told apart from one
 * loaded with real ids.
 */
using System;
using System.Collections.Generic;

namespace SyreRa.Core.Entities.Responses.Projects.Hours
{
    public class BudgetHourDetails
    {
        public int BudgetHourId { get; set; } = -1;
        public string AccountingCodeDisplayName { get; set; }
        public decimal ActualHours { get; set; }
        public DateTime CreatedDate { get; set; }
        public decimal OriginalHours { get; set; }
        public decimal RemainingHours { get; set; }
        public decimal RevisedHours { get; set; }
        public List<BudgetHourSelection> BudgetHourSelectionList { get; set; } = new List<BudgetHourSelection>();
        public int CostCodeId { get; set; } = -1;
        public int CreatedByUserId { get; set; } = -1;
        public int EstimateId { get; set; } = -1;
        public string Notes { get; set; } = "";
    }
}
