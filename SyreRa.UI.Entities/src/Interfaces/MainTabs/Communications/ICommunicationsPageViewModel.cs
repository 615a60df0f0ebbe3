/*
 * Describes the main communications list: the latest project conversations, search text, flags for
 * list, empty-list, no-results, filter and cancel visibility, and commands to search, filter
 * projects, pick a project, open a project's conversations and refresh.
 */
using SyreRa.UI.Entities.DisplayModels.Communications;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Communications
{
    public interface ICommunicationsPageViewModel : INavigatingViewModel
    {
        bool IsProjectConversationsListViewVisible { get; set; }
        bool IsConversationsListEmpty { get; set; }
        bool IsNoResultsScreenVisible { get; set; }
        bool IsFilterButtonVisible { get; set; }
        bool IsCancelButtonVisible { get; set; }

        string SearchBarText { get; set; }

        ObservableRangeCollection<ConversationDisplayModel> LatestProjectConversations { get; set; }

        ICommand CancelSearch { get; }
        ICommand SearchCommunications { get; }
        ICommand NavigateToFilterProjects { get; }
        ICommand NavigateToProjectConversations { get; }
        ICommand NavigateToSelectProject { get; }
        ICommand RefreshData { get; }
    }
}
