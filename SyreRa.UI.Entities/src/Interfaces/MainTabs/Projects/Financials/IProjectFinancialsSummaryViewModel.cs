/*
 * Contract for the financials summary. It holds base price, change orders, selections, budget
 * adjustments, total price, invoiced amount, payments, amount due and remaining balance as
 * settable decimals, most paired with label text or a visibility flag. It also carries
 * cost-to-complete flags, the currency symbol, and commands to change orders and selections.
 */
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Financials
{
    public interface IProjectFinancialsSummaryViewModel : INavigatingViewModel
    {
        decimal AmountDue { get; set; }
        string AmountDueLabelText { get; set; }
        decimal BasePrice { get; set; }
        string BasePriceLabelText { get; set; }
        decimal BudgetAdjustmentsTotal { get; set; }
        string ChangeOrderLabelText { get; set; }
        decimal ChangeOrdersTotal { get; set; }
        bool IsBudgetAdjustmentsLabelVisible { get; set; }
        bool IsInvoiceDataVisible { get; set; }
        bool IsCostToCompleteFeatureEnabled { get; set; }
        /// <summary>
        /// IsCostToCompleteFeatureEnabled and ShowCostToComplete are independent settable flags;
        /// how one affects the other is left to the implementation.
        /// </summary>
        bool ShowCostToComplete { get; set; }
        decimal InvoicedAmount { get; set; }
        string InvoicedAmountLabelText { get; set; }
        bool IsChangeOrdersLabelVisible { get; set; }
        bool IsSelectionsLabelVisible { get; set; }
        ICommand NavigateToChangeOrders { get; }
        ICommand NavigateToSelections { get; }
        decimal SelectionsTotal { get; set; }
        decimal TotalPayments { get; set; }
        decimal TotalPrice { get; set; }
        string TotalPriceLabelText { get; set; }
        string UserCurrencySymbol { get; set; }
        decimal RemainingBalance { get; set; }
    }
}
