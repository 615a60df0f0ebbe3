/*
 * Describes an opportunity form: the selected opportunity, a currency symbol and date format,
 * project-info availability, selectable lists of lead stages, ratings, sources, project types and
 * active users, and a command to save.
 */
using SyreRa.Components.DisplayModels;
using SyreRa.UI.Entities.DisplayModels.Contacts;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Contacts
{
    public interface IAddEditOpportunityPageViewModel : INavigatingViewModel
    {
        //Properties
        bool IsProjectInfoAvailable { get; set; }
        string CurrencySymbol { get; }
        string DateFormat { get; }
        ContactOpportunityDisplayModel SelectedOpportunity { get; }
        /// <summary>
        /// All five option lists share SelectableItemDisplayModel and are get-only, so they are
        /// filled in place rather than replaced.
        /// </summary>
        ObservableRangeCollection<SelectableItemDisplayModel> AvailableLeadStages { get; }
        ObservableRangeCollection<SelectableItemDisplayModel> AvailableLeadRatings { get; }
        ObservableRangeCollection<SelectableItemDisplayModel> AvailableLeadSources { get; }
        ObservableRangeCollection<SelectableItemDisplayModel> AvailableProjectTypes { get; }
        ObservableRangeCollection<SelectableItemDisplayModel> AvailableActiveUsers { get; }

        // Commands
        ICommand UpdateOpportunity { get; }
    }
}
