/*
 * Contract for the approval signature page: commands to store signature contents, disable the
 * approve toolbar item and approve, plus settable title and toolbar texts.
 */
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders
{
    public interface IChangeOrderApprovalSignaturePageViewModel : INavigatingViewModel
    {
        string PageTitle { get; set; }
        ICommand ApproveChangeOrder { get; }
        ICommand StoreSignatureContents { get; }
        ICommand DisableApproveToolbar { get; }
        string ApproveToolbarText { get; set; }
    }
}
