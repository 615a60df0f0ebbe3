/*
 * Combines search and navigation for a page with a settable list of selectable items and one
 * get-only command, PopoutToAddEditPurchaseOrder.
 */
using SyreRa.Components.DisplayModels;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders
{
    public interface IPurchaseOrderVarianceFilterPageViewModel : ISyreRaSearchViewModel, INavigatingViewModel
    {
        ObservableRangeCollection<SelectableItemDisplayModel> PurchaseOrdersDisplayList { get; set; }
        ICommand PopoutToAddEditPurchaseOrder { get; }
    }
}
