/*
 * Contract for estimated hours: title and subtitle, original and revised totals held as strings
 * rather than numbers, a list of estimated hour display models, and a command to a spec selection
 * detail web view.
 */
using SyreRa.UI.Entities.DisplayModels.Projects.Hours;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Hours
{
	public interface IBudgetEstimatedHoursPageViewModel : INavigatingViewModel
    {
		string PageTitle { get; set; }
		string PageSubTitle { get; set; }
		string TotalOriginalHours { get; set; }
		string TotalRevisedHours { get; set; }
		ObservableRangeCollection<BudgetEstimatedHourDisplayModel> EstimatedHoursDisplayList { get; set; }
		ICommand NavigateToSpecSelectionDetailWebViewPage { get; }
	}
}
