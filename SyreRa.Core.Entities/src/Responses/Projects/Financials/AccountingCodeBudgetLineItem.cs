/*
 * Holds one accounting code's budget figures as a plain data shape: budget, revised, committed,
 * actual and projected amounts, a note with its client-visibility flag, and the budget lines under
 * that code. Nothing is computed here, so every amount arrives already set, and BudgetLineList
 * stays null unless it is filled.
 */
using System.Collections.Generic;

namespace SyreRa.Core.Entities.Responses.Projects.Financials
{
    public class AccountingCodeBudgetLineItem
    {
        public int AccountingCodeId { get; set; }
        public decimal ActualAmount { get; set; }
        public decimal BudgetAmount { get; set; }
        public decimal CommittedAmount { get; set; }
        public decimal DifferenceFromRevisedBudgetTotalAmount { get; set; }
        public string DisplayName { get; set; }
        public int ProjectBudgetLineItemId { get; set; }
        public bool HasActualDetails { get; set; }
        public bool IsComplete { get; set; }
        public bool IsNoteVisibleToClients { get; set; }
        public string Note { get; set; }
        public decimal PricePerSquareAmount { get; set; }
        public decimal ProjectedCostToCompleteAmount { get; set; }
        public decimal ProjectedPortionOfTotalAmount { get; set; }
        public decimal ProjectedTotalAmount { get; set; }
        public decimal RevisedBudgetAmount { get; set; }
        /// <summary>
        /// Each child line carries its own AccountingCodeId, and nothing here checks that it
        /// matches this item's.
        /// </summary>
        public List<BudgetLineItem> BudgetLineList { get; set; }
    }
}
