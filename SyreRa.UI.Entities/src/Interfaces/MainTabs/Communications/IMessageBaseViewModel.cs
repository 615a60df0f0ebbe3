/*
 * Collects the state that message-composing pages share: message text and attached images, client
 * and partner visibility, send-to-all-bidders, sending progress, and mention support. Mention
 * support includes a searchable list, selection, reset, an in-progress flag and the position where
 * mentioning started.
 */
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.UI.Entities.DisplayModels.Communications;
using MvvmHelpers;
using System.Collections.Generic;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Communications
{
    public interface IMessageBaseViewModel : INavigatingViewModel
    {
        ICommand AddImage { get; }

        CommentType CType { get; set; }

        UserType CurrentUserType { get; }
        bool IsNewMessageVisibleToClient { get; set; }
        bool IsNewMessageVisibleToPartner { get; set; }

        bool IsMessageValid { get; }

        string MessageText { get; set; }

        List<ImageItemDisplayModel> Images { get; set; }

        bool IsSendingNewMessage { get; set; }

        ICommand RemoveImage { get; }

        ICommand SendNewMessage { get; }

        bool SendToAllBidders { get; set; }

        ICommand ToggleSendToAllBidders { get; }

        ICommand NavigateToVisibilityPage { get; }

        ObservableRangeCollection<SelectableItemDisplayModel> MentionUsers { get; set; }

        ICommand SearchMentionUsers { get; }

        ICommand ResetMentionUsers { get; }

        ICommand MentionUserSelected { get; }

        bool IsMentioningInProgress { get; set; }

        int MentioningStartPosition { get; set; }

        /// <summary>
        /// Holds AssignableUser entries, while MentionUsers holds SelectableItemDisplayModel items,
        /// so the searchable list uses a different type from this source list.
        /// </summary>
        List<AssignableUser> InitialMentionUsers { get; set; }
    }
}
