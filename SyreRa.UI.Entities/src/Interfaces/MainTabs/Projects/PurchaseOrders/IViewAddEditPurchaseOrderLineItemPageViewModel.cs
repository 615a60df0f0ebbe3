/*
 * Covers one purchase order line item: a description and a unit type chosen from
 * AvailableUnitTypes. It also holds accounting and variance codes as selectable items and decimal
 * unit price, quantity and total. Commands reach the two code settings pages, delete the item and
 * pop out to the add/edit purchase order page.
 */
using SyreRa.Components.DisplayModels;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders
{
    public interface IViewAddEditPurchaseOrderLineItemPageViewModel : INavigatingViewModel
    {
        ICommand NavigateToAccountingCodeSettingsPage { get; }
        ICommand NavigateToVarianceCodeSettingsPage { get; }
        ICommand PopoutToAddEditPurchaseOrder { get; }
        bool CanUserDeleteLineItem { get; set; }
        ICommand DeleteLineItem { get; }

        string DoneToolBarItemText { get; set; }
        bool IsLineItemInEditState { get; set; }
        bool IsVariancePO { get; set; }
        string LineItemDescription { get; set; }
        string PageTitle { get; set; }

        ObservableRangeCollection<SelectableItemDisplayModel> AvailableUnitTypes { get; set; }
        SelectableItemDisplayModel SelectedUnitType { get; set; }
        SelectableItemDisplayModel AccountingCode { get; set; }
        SelectableItemDisplayModel VarianceCode { get; set; }
        /// <summary>
        /// UnitPrice, Quantity and Total are independent settable decimals; nothing in this
        /// contract ties Total to the product of the other two.
        /// </summary>
        decimal UnitPrice { get; set; }
        decimal Quantity { get; set; }
        decimal Total { get; set; }
        string UserCurrencySymbol { get; set; }
    }
}
