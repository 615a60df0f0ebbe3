/*
 * Adds one command, NavigateToAddEditSelectionPage, to the INavigatingViewModel contract.
 */
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders
{
    public interface IAddSelectionItemOptionsPageViewModel : INavigatingViewModel
    {
        ICommand NavigateToAddEditSelectionPage { get; }
    }
}
