/*
 * Contract for the change-order details page, built on the base change-order contract. It adds
 * flags for approve-or-decline permission and PayPal link visibility, a voided change order
 * display model with its own visibility flag, and an approvals list of
 * ChangeOrderItemDisplayModel. It also holds commands for notification recipients, approvals,
 * PayPal payment and a settable decline command.
 */
using System.Windows.Input;
using SyreRa.UI.Entities.DisplayModels.Projects.ChangeOrders;
using SyreRa.UI.Entities.Interfaces.MainTabs.Shared;
using MvvmHelpers;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders
{
    public interface IChangeOrderDetailsPageViewModel : IChangeOrderBasePageViewModel, IMediaAttachmentsHandlerViewModel
    {
        ICommand NavigateToNotificationRecipients { get; }
        bool CanUserApproveOrDeclineChangeOrder { get; set; }
        ICommand DeclineChangeOrder { get; set; }
        ICommand NavigateToChangeOrderApprovalsPage { get; }
        bool IsPayPalLinkVisible { get; set; }
        ICommand NavigateToPayPalPayment { get; }
        bool IsVoidedChangeOrderVisible { get; set; }
        ChangeOrderItemDisplayModel VoidedChangeOrderDisplayModel { get; set; }
        ObservableRangeCollection<ChangeOrderItemDisplayModel> Approvals { get; set; }
    }
}
