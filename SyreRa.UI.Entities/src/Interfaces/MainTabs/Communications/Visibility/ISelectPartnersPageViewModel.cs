/*
 * Describes a searchable partner list in which each UserInfo is wrapped in a selectable display
 * model, with search-bar state and commands to search, cancel and toggle a partner's selection.
 */
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Responses.Authentication;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Communications.Visibility
{
    public interface ISelectPartnersPageViewModel : INavigatingViewModel
    {
        bool IsNoResultsScreenVisible { get; set; }
        bool IsCancelButtonVisible { get; set; }

        string SearchBarText { get; set; }

        ObservableRangeCollection<SelectableTypeDisplayModel<UserInfo>> Partners { get; set; }

        ICommand CancelSearch { get; }
        ICommand SearchItems { get; }
        ICommand TogglePartnerSelection { get; }
    }
}
