/*
 * Describes a searchable project picker over ProjectBasicInfo items, with search-bar state and
 * commands to search, cancel, refresh and go on to compose a message.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Projects;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Communications.NewMessage
{
    public interface ISelectProjectPageViewModel : INavigatingViewModel
    {
        bool IsNoResultsScreenVisible { get; set; }
        bool IsCancelButtonVisible { get; set; }

        string SearchBarText { get; set; }
        /// <summary>
        /// Typed as a CommentType value rather than a string.
        /// </summary>
        CommentType PageTitle { get; set; }

        ObservableRangeCollection<ProjectBasicInfo> Projects { get; set; }

        ICommand CancelSearch { get; }
        ICommand SearchItems { get; }
        ICommand NavigateToComposeNewMessage { get; }
        ICommand RefreshData { get; }
    }
}
