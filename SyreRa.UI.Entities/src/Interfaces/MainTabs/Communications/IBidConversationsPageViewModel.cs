/*
 * Describes a searchable list of bid conversations grouped under string keys. It carries search
 * text, cancel and no-results visibility flags and a page title, with commands to search, cancel,
 * refresh and open a conversation.
 */
using SyreRa.UI.Entities.DisplayModels.Communications;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Communications
{
    public interface IBidConversationsPageViewModel : INavigatingViewModel
    {
        bool IsNoResultsScreenVisible { get; set; }
        bool IsCancelButtonVisible { get; set; }

        string SearchBarText { get; set; }
        string PageTitle { get; set; }

        ObservableRangeCollection<Grouping<string, BidConversationDisplayModel>> BidConversations { get; set; }

        ICommand CancelSearch { get; }
        ICommand SearchItems { get; }
        ICommand NavigateToConversation { get; }
        ICommand RefreshData { get; }
    }
}
