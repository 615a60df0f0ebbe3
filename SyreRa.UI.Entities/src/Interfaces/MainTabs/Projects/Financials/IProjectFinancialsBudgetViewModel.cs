/*
 * Contract for the financials budget tab. It holds budget item display models grouped by string
 * key, client-visibility banner text and flag, a second banner flag, IsTbdSelectionBannerVisible,
 * and the currency symbol. Its commands refresh the data and open budget details.
 */
using SyreRa.UI.Entities.DisplayModels.Projects.Financials;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Financials
{
    public interface IProjectFinancialsBudgetViewModel : INavigatingViewModel
    {
        ObservableRangeCollection<Grouping<string,BudgetItemDisplayModel>> BudgetLineItemsList { get; set; }
        string ClientVisibilityBannerText { get; set; }
        bool IsClientVisibilityBannerVisible { get; set; }
        bool IsTbdSelectionBannerVisible { get; set; }
        ICommand NavigateToBudgetDetails { get; }
        ICommand RefreshData { get; }
        string UserCurrencySymbol { get; set; }
    }
}
