/*
 * Sets out the bindable state of the extra-charge add/edit page. It holds a description, client
 * price, revised budget and total, a charge type chosen from AvailableChargeTypes, and an
 * accounting code, all as SelectableItemDisplayModel or decimal values. Tax calculation choices
 * come with an amount and a rate, and boolean flags show or enable each row.
 * PopOutToAddEditChangeOrder leaves the page.
 */
using System.Windows.Input;
using SyreRa.Components.DisplayModels;
using MvvmHelpers;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders
{
    public interface ICOAddEditExtraChargePageViewModel : INavigatingViewModel
    {
        string PageTitle { get; set; }
        string UserCurrencySymbol { get; set; }
        string Description { get; set; }
        decimal ClientPrice { get; set; }
        decimal RevisedBudget { get; set; }
        decimal ExtraChargeTotal { get; set; }
        ObservableRangeCollection<SelectableItemDisplayModel> AvailableChargeTypes { get; set; }
        SelectableItemDisplayModel SelectedChargeType { get; set; }
        SelectableItemDisplayModel AccountingCode { get; set; }
        ICommand NavigateToAccountingCodeSettingsPage { get; }
        /// <summary>
        /// The visibility, enabled and selection flags here are plain settable booleans, as is
        /// ClientPriceText beside ClientPrice. The contract links none of them to the values they
        /// govern.
        /// </summary>
        bool IsTaxCalculationsVisible { get; set; }
        ObservableRangeCollection<SelectableItemDisplayModel> TaxCalculations { get; set; }
        SelectableItemDisplayModel SelectedTaxCalculation { get; set; }
        decimal TaxAmount { get; set; }
        decimal TaxRate { get; set; }
        bool IsAmountCalculationSelected { get; set; }
        bool IsAccountingCodeRowEnabled { get; set; }
        bool IsRevisedBudgetRowEnabled { get; set; }
        bool IsRevisedBudgetRowVisible { get; set; }
        string ClientPriceText { get; set; }
        bool IsBudgetTrackingOn { get; set; }
        bool IsClientPriceRowVisible { get; set; }
        ICommand PopOutToAddEditChangeOrder { get; }
    }
}
