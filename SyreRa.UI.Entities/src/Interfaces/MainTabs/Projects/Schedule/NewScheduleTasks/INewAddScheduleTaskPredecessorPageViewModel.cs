/*
 * Serves a searchable page listing schedule task predecessor rows, with a single
 * NavigateToEditPredecessor command.
 */
using SyreRa.UI.Entities.DisplayModels.Projects.NewScheduleTasks;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule.NewScheduleTasks
{
    public interface INewAddScheduleTaskPredecessorPageViewModel : ISyreRaSearchViewModel, INavigatingViewModel
    {
        ObservableRangeCollection<ScheduleTaskPredecessorListItemDisplayModel> ScheduleTasksList { get; set; }
        ICommand NavigateToEditPredecessor { get; }
    }
}
