/*
 * Contract for one budgeted hour: estimated, worked and remaining hours as decimals, notes, a
 * title, an update command and a command back to estimated hours.
 */
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Hours
{
	public interface IBudgetedHourDetailsPageViewModel : INavigatingViewModel
    {
		decimal EstimatedHours { get; set; }
		decimal WorkedHours { get; set; }
		decimal RemainingHours { get; set; }
		string Notes { get; set; }
		string PageTitle { get; set; }
		ICommand NavigateToBudgetEstimatedHoursPage { get; }
		ICommand UpdateBudgetHour { get; }
	}
}
