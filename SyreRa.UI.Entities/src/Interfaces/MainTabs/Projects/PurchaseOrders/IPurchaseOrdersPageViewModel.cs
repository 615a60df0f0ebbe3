/*
 * Defines the searchable purchase orders list page. It holds a grouped display list and texts for
 * the filter and for the empty state. It also has a flag, a command and a toolbar image source for
 * adding an order.
 */
using SyreRa.UI.Entities.DisplayModels.Projects.PurchaseOrders;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders
{
    public interface IPurchaseOrdersPageViewModel : ISyreRaSearchViewModel, INavigatingViewModel
    {
        ICommand RefreshPurchaseOrdersDisplayList { get; }

        /// <summary>
        /// PageTitle is get-only here, unlike PageSubTitle, so code using this interface can read
        /// it but not assign it.
        /// </summary>
        string PageTitle { get; }
        string PageSubTitle { get; set; }
        string PurchaseOrdersFilteredByText { get; set; }

        /// <summary>
        /// Each Grouping pairs a string key with its PurchaseOrderListItemDisplayModel rows, so the
        /// list can bind as sections headed by that key.
        /// </summary>
        ObservableRangeCollection<Grouping<string, PurchaseOrderListItemDisplayModel>> PurchaseOrdersDisplayList { get; set; }
        string UserCurrencySymbol { get; set; }

        ICommand NavigateToPurchaseOrderDetails { get; }

        bool IsPurchaseOrderListEmpty { get; set; }
        string NoPurchaseOrdersTextByProjectStatus { get; set; }

        bool CanAddPurchaseOrder { get; set; }
        ICommand NavigateToAddPurchaseOrder { get; }
        string AddPurchaseOrderToolbarItemImageSource { get; set; }
    }
}
