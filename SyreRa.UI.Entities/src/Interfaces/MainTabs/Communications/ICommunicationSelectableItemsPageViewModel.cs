/*
 * Describes a searchable list of ProjectEntity items to choose from, with search-bar state and
 * commands to search, cancel, refresh and open a conversation.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Projects;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Communications
{
    public interface ICommunicationSelectableItemsPageViewModel : INavigatingViewModel
    {
        bool IsNoResultsScreenVisible { get; set; }
        bool IsCancelButtonVisible { get; set; }

        string SearchBarText { get; set; }
        /// <summary>
        /// Typed as a CommentType value rather than a string.
        /// </summary>
        CommentType PageTitle { get; set; }

        ObservableRangeCollection<ProjectEntity> CommunicationItems { get; set; }

        ICommand CancelSearch { get; }
        ICommand SearchItems { get; }
        ICommand NavigateToConversation { get; }
        ICommand RefreshData { get; }
    }
}
