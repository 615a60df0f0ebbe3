/*
 * Web view contract: a read-only page URL and validation token, plus a HandleNavigation command
 * for the view to invoke.
 */
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders
{
    public interface IChangeOrderDetailsWebViewPageViewModel : INavigatingViewModel
    {
        string ChangeOrderDetailsPageUrl { get; }
        ICommand HandleNavigation { get; }
        string ValidationToken { get; }
    }
}
