/*
 * Web view contract for the change-order list: a settable project id, a read-only URL and
 * validation token, and a back-navigation command.
 */
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders
{
    public interface IChangeOrdersWebViewPageViewModel : INavigatingViewModel
    {
        string ChangeOrderListPageUrl { get; }
        ICommand NavigateBack { get; }
        int ProjectId { get; set; }
        string ValidationToken { get; }
    }
}
