/*
 * Describes one line beneath an accounting code's budget, tying an associated record, through
 * AssociationId and BudgetLineType, to its display name and revised budget amount.
 */
using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Entities.Responses.Projects.Financials
{
    public class BudgetLineItem
    {
        public int AssociationId { get; set; }
        public int AccountingCodeId { get; set; }
        public BudgetLineType BudgetLineType { get; set; }
        public string DisplayName { get; set; }
        public bool IsSpecificationSelectionItem { get; set; }
        public decimal RevisedBudgetAmount { get; set; }
    }
}
