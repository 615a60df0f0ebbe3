/*
 * Extends the shared message-composing contract with a thread view: comments grouped under
 * DateTime keys, a page title, notification toolbar state, and commands to reset the UI, open an
 * attachment, change visibility and toggle notifications.
 */
using SyreRa.Core.Entities.Responses.Comments;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Communications
{
    public interface IConversationThreadPageViewModel : IMessageBaseViewModel
    {
        bool IsNotificationToolbarItemEnabled { get; set; }

        bool IsNotificationToolbarItemVisible { get; set; }

        ObservableRangeCollection<Grouping<System.DateTime, Comment>> Comments { get; set; }
        string PageTitle { get; set; }

        ICommand ResetUI { get; }
        ICommand CommentAttachmentSelected { get; }
        ICommand NavigateToCommentVisibility { get; }
        ICommand ToggleNotification { get; }
    }
}
