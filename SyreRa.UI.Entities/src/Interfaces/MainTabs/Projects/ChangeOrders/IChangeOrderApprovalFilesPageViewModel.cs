/*
 * Extends media attachment handling with a list of approval attachments, a settable command that
 * toggles a file's selection, settable title and next-toolbar text, and a command to the approval
 * signature page.
 */
using System.Windows.Input;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.UI.Entities.Interfaces.MainTabs.Shared;
using MvvmHelpers;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders
{
    public interface IChangeOrderApprovalFilesPageViewModel : IMediaAttachmentsHandlerViewModel
    {
        ICommand ToggleFileSelectionForApproval { get; set; }
        ObservableRangeCollection<DefaultMediaAttachmentDisplayModel> ApprovalsMediaDisplayList { get; set; }
        string NextToolBarItemDisplayText { get; set; }
        string PageTitle { get; set; }
        ICommand NavigateToApprovalSignaturePage { get; }
    }
}
