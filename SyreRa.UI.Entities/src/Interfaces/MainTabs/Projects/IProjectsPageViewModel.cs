/*
 * Contract for the projects list with search. It holds grouped project display models, settable
 * search text and a cancel flag, and read-only no-projects and no-results flags. Its commands
 * handle text changes, cancel, filter, refresh and opening details.
 */
using System.Windows.Input;
using SyreRa.UI.Entities.DisplayModels.Projects;
using MvvmHelpers;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects
{
    public interface IProjectsPageViewModel : INavigatingViewModel
    {
        ICommand CancelSearch { get; }
        ICommand NavigateToFilter { get; }
        ICommand NavigateToProjectDetails { get; }
        ObservableRangeCollection<Grouping<string, ProjectItemDisplayModel>> Projects { get; }
        ICommand RefreshData { get; }
        string SearchText { get; set; }
        bool ShowCancel { get; set; }
        bool ShowNoProjectsScreen { get; }
        bool ShowNoResultsScreen { get; }
        ICommand TextChanged { get; }
    }
}
