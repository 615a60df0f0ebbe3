/*
 * Lists BudgetLineItem response objects directly rather than display models, with a title, a
 * currency symbol, a detail command, and a command to leave when financials permission is denied.
 */
using System.Windows.Input;
using SyreRa.Core.Entities.Responses.Projects.Financials;
using MvvmHelpers;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Financials
{
	public interface IBudgetMoreDetailsPageViewModel : INavigatingViewModel
    {
		ObservableRangeCollection<BudgetLineItem> BudgetLineItemsList { get; set; }
		ICommand PopOutWhenViewFinancialsPermissionDenied { get; }
		string Title { get; set; }
		string UserCurrencySymbol { get; set; }
		ICommand NavigateToBudgetLineItemDetail { get; }
	}
}
