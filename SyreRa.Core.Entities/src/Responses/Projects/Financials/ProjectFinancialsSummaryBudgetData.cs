/*
 * Carries a project's financial summary as supplied: base, change order, selection and total
 * prices, payments, invoiced amount, amount due and cost to complete. Most amounts have a display
 * label text beside them, and budget line lists are included. Nothing is computed here, so totals
 * must arrive already summed.
 */
using SyreRa.Core.Entities.Enums;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SyreRa.Core.Entities.Responses.Projects.Financials
{
    public class ProjectFinancialsSummaryBudgetData
	{
		public decimal AmountDue { get; set; }
		public string AmountDueLabelText { get; set; }
        public List<AccountingCodeBudgetLineItem> AccountingCodeBudgetLineList { get; set; }
        public decimal BasePrice { get; set; }
		public string BasePriceLabelText { get; set; }
		public decimal BudgetAdjustmentsTotal { get; set; }
		public string ChangeOrderLabelText { get; set; }
		public decimal ChangeOrdersTotal { get; set; }
		public string ContractorPerSquareUnitText { get; set; }
		public ProjectFinancialStructure FinancialStructure { get; set; }
		public bool IsBudgetIncludesTBDSelection { get; set; }

        /// <summary>
        /// Bound to the JSON key spelled IsBugetVisibleToClients, and the attribute must keep that
        /// exact spelling to receive the value.
        /// </summary>
        [JsonProperty("IsBugetVisibleToClients")]
        public bool IsBudgetVisibleToClients { get; set; }
        public bool HasInvoicesContributingToFinancials { get; set; }
		public bool HasInvoicesEnabled { get; set; }
		public decimal InvoicedAmount { get; set; }
		public string InvoicedAmountLabelText { get; set; }
		public decimal SelectionsTotal { get; set; }
		public decimal TotalPayments { get; set; }
		public decimal TotalPrice { get; set; }
		public string TotalPriceLabelText { get; set; }
		public List<AccountingCodeBudgetLineItem> TotalsLineList { get; set; }
		public string UserCurrencySymbol { get; set; }
		public bool UsesCostCodes { get; set; }
		public string CostToCompleteLabel { get; set; }
		public decimal CostToComplete { get; set; }
	}
}
