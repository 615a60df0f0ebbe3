/*
 * Describes a list of project conversations that carries a ProjectStatus. It has search-bar state,
 * settings and notification toolbar flags, ItemType menu items, and commands to compose, see more
 * conversations, open settings or a thread, and refresh.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.UI.Entities.DisplayModels.Communications;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Communications
{
    public interface IConversationsPageViewModel : INavigatingViewModel
    {
        bool IsSettingsToolbarItemVisible { get; set; }
        bool IsProjectConversationsListViewVisible { get; set; }
        bool IsConversationsListEmpty { get; set; }
        bool IsNoResultsScreenVisible { get; set; }
        bool IsCancelButtonVisible { get; set; }
        bool IsNotificationToolbarItemVisible { get; set; }

        string SearchBarText { get; set; }
        string PageTitle { get; set; }

        /// <summary>
        /// A settable status value held alongside the list; nothing in this contract ties it to the
        /// conversations shown.
        /// </summary>
        ProjectStatus ProjectStatus { get; set; }

        ObservableRangeCollection<ConversationDisplayModel> ProjectConversations { get; set; }

        ICommand CancelSearch { get; }
        ICommand SearchConversations { get; }
        ICommand NavigateToComposeNewMessage { get; }
        ICommand NavigateToMoreConversations { get; }
        ICommand NavigateToNotificationSettings { get; }
        ICommand NavigateToConversationThread { get; }
        ICommand RefreshData { get; }

        /// <summary>
        /// Get-only, so the menu cannot be replaced through this interface and is changed by
        /// editing the collection itself.
        /// </summary>
        ObservableRangeCollection<ItemType> MenuItems { get; }
    }

}
