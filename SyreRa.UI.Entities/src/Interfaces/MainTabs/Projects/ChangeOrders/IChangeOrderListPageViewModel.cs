/*
 * Contract for the change-order list page, extending the search view model. Change orders are
 * grouped under string keys with MvvmHelpers Grouping. It also carries empty-state text and a
 * flag, the currency symbol, create button text and toolbar icon source, two permission flags, and
 * commands to refresh, open details and add.
 */
using SyreRa.UI.Entities.DisplayModels.Projects.ChangeOrders;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders
{
    public interface IChangeOrderListPageViewModel : ISyreRaSearchViewModel
    {
        string PageTitle { get; set; }
        string PageSubTitle { get; set; }
        ObservableRangeCollection<Grouping<string, ChangeOrderItemDisplayModel>> ChangeOrderList { get; set; }
        /// <summary>
        /// IsChangeOrderListEmpty is a separate settable flag; the contract does not derive it from
        /// ChangeOrderList.
        /// </summary>
        bool IsChangeOrderListEmpty { get; set; }
        ICommand RefreshChangeOrders { get; }
        ICommand NavigateToChangeOrderDetails { get; }
        string NoChangeOrdersForProjectText { get; set; }
        string ProjectCurrencySymbol { get; set; }
        string CreateChangeOrderButtonText { get; set; }
        bool CanUserEditFinancials { get; set; }
        string CreateChangeOrderToolbarIconSource { get; set; }
        ICommand AddChangeOrder { get; }
        bool CanUsersAddEditChangeOrders { get; set; }
    }
}
