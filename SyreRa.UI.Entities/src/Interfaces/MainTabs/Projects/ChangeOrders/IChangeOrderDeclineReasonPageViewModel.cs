/*
 * Pairs a settable decline reason text with the DeclineChangeOrder command.
 */
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders
{
    public interface IChangeOrderDeclineReasonPageViewModel : INavigatingViewModel
    {
        ICommand DeclineChangeOrder { get; }
        string DeclineReason { get; set; }
    }
}
