/*
 * Describes a searchable, navigating page that lists selectable users and keeps
 * AssignedToAnyoneFilterRow as a separate property outside that list.
 */
using SyreRa.UI.Entities.DisplayModels.Defaults;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders
{
    public interface IPurchaseOrdersAssigneeFilterPageViewModel : ISyreRaSearchViewModel, INavigatingViewModel
    {
        SelectableUserDisplayModel AssignedToAnyoneFilterRow { get; set; }
        /// <summary>
        /// The list is settable as well as bindable, so an implementation may replace it whole
        /// rather than only refill it.
        /// </summary>
        ObservableRangeCollection<SelectableUserDisplayModel> AssignableUsersDisplayList { get; set; }
        ICommand PopoutToPurchaseOrdersFilterPage { get; }
        string PageTitle { get; set; }
    }
}
