/*
 * Contract for the budget actuals page. It holds actual display models with their total and
 * currency symbol, a title, a command to an actual's details, and a command to leave when
 * financials permission is denied.
 */
using System.Windows.Input;
using SyreRa.UI.Entities.DisplayModels.Projects.Financials;
using MvvmHelpers;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Financials
{
    public interface IBudgetActualsPageViewModel : INavigatingViewModel
    {
        ObservableRangeCollection<BudgetActualDisplayModel> Actuals { get; set; }
        ICommand NavigateToBudgetActualDetails { get; }
        string PageTitle { get; set; }
        ICommand PopOutWhenViewFinancialsPermissionDenied { get; }
        decimal TotalAmount { get; set; }
        string UserCurrencySymbol { get; }
    }
}
