/*
 * Contract for the budgeted hours list: display items, total hours as text, an empty flag, a
 * subtitle, and commands to refresh the list or open a budgeted hour's details.
 */
using SyreRa.UI.Entities.DisplayModels.Projects.Hours;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Hours
{
	public interface IBudgetedHoursPageViewModel : INavigatingViewModel
    {
		ObservableRangeCollection<BudgetHourListItemDisplayModel> BudgetedHoursDisplayList { get; set; }
		string TotalHoursDisplayText { get; set; }
		ICommand RefreshBudgetHoursList { get; }
		bool IsBudgetHoursListEmpty { get; set; }
		ICommand NavigateToBudgetedHourDetailsPage { get; }
		string PageSubTitle { get; set; }
	}
}
