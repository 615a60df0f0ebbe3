/*
 * Defines the bindable contract for adding or editing a change order. It builds on
 * IChangeOrderBasePageViewModel, which already extends IMediaAttachmentsHandlerViewModel, so
 * listing that interface again adds no members. On top of the base it adds a title, approval and
 * notification recipient lists of SelectableUserDisplayModel, and a date format. Its commands
 * reach the selection, extra-charge and other-change-order pages, and save, release, delete or
 * cancel a draft.
 */
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.UI.Entities.Interfaces.MainTabs.Shared;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders
{
    public interface IAddEditChangeOrderPageViewModel : IChangeOrderBasePageViewModel, IMediaAttachmentsHandlerViewModel
    {
        string PageTitle { get; set; }
        ObservableRangeCollection<SelectableUserDisplayModel> Approvals { get; set; }
        ICommand NavigateToSelectableApprovalsPage { get; }
        string DateFormat { get; }
        ObservableRangeCollection<SelectableUserDisplayModel> NotificationRecipients { get; set; }
        ICommand NavigateToSelectableNotificationsPage { get; }
        ICommand DeleteDraftChangeOrder { get; }
        ICommand NavigateToAddEditSelectionPage { get; }
        bool IsDeleteDraftButtonVisible { get; set; }
        ICommand NavigateToEditExtraChargePage { get; }
        ICommand NavigateToAddExtraChargePage { get; }
        ICommand NavigateToOtherApprovedChangeOrdersPage { get; }
        /// <summary>
        /// SaveDraft and ReleaseChangeOrder have setters, unlike the other commands, so the command
        /// objects can be reassigned through this interface.
        /// </summary>
        ICommand SaveDraft { get; set; }
        ICommand ReleaseChangeOrder { get; set; }
        ICommand CancelSave { get; }
    }
}
