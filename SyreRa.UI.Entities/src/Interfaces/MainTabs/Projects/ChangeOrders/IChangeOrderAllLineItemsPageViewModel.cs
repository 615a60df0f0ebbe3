/*
 * Read-only contract for a page that lists change-order line items in an ObservableRangeCollection
 * beside the project currency symbol. Neither member can be reassigned through the interface.
 */
using SyreRa.UI.Entities.DisplayModels.Projects.ChangeOrders;
using MvvmHelpers;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders
{
    public interface IChangeOrderAllLineItemsPageViewModel : INavigatingViewModel
    {
        ObservableRangeCollection<ChangeOrderLineItemDisplayModel> LineItemsList { get; }
        string ProjectCurrencySymbol { get; }
    }
}
