/*
 * Pairs two settable lists of selectable items with one selected item each. It also declares a
 * SelectedAssignee that has no matching list in this contract. Two commands are exposed:
 * PopoutToPurchaseOrdersPage and NavigateToAssigneeFilterPage.
 */
using SyreRa.Components.DisplayModels;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders
{
    public interface IPurchaseOrdersFilterPageViewModel : INavigatingViewModel
    {
        ObservableRangeCollection<SelectableItemDisplayModel> PurchaseOrderStatusTypeList { get; set; }
        ObservableRangeCollection<SelectableItemDisplayModel> VarianceTypeList { get; set; }

        SelectableItemDisplayModel SelectedPurchaseOrderStatusType { get; set; }
        SelectableItemDisplayModel SelectedVarianceType { get; set; }
        SelectableItemDisplayModel SelectedAssignee { get; set; }

        ICommand PopoutToPurchaseOrdersPage { get; }
        ICommand NavigateToAssigneeFilterPage { get; }
    }
}
