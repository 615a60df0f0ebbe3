/*
 * Describes editing a predecessor: a predecessor type and a lag or lead type, each chosen from its
 * own selectable list, and an int day count. It also carries display texts for name, dates and
 * workdays, titles, and commands to update or delete the predecessor.
 */
using SyreRa.Components.DisplayModels;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule.NewScheduleTasks
{
    public interface INewEditScheduleTaskPredecessorPageViewModel : INavigatingViewModel
    {
        // template properties
        int Days { get; set; }
        ICommand DeletePredecessor { get; }
        bool IsDeletePredecessorButtonVisible { get; set; }
        ObservableRangeCollection<SelectableItemDisplayModel> PredecessorTypeList { get; set; }
        ObservableRangeCollection<SelectableItemDisplayModel> PredecessorLagLeadSource { get; set; }
        SelectableItemDisplayModel SelectedPredecessorType { get; set; }
        SelectableItemDisplayModel SelectedLagLeadType { get; set; }
        string PredecessorName { get; set; }
        string PredecessorDates { get; set; }
        /// <summary>
        /// Workdays is a string while Days is an int; they are separate members with no link in
        /// this contract.
        /// </summary>
        string Workdays { get; set; }

        // customized
        string PageTitle { get; set; }
        string PageSubTitle { get; set; }
        ICommand UpdatePredecessor { get; }
    }
}
