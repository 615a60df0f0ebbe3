/*
 * Binds one SpecAndSelectionCostLineItemDisplayModel with the project currency symbol and a title.
 * It offers save, delete and accounting settings commands, and a flag for the delete button's
 * visibility.
 */
using SyreRa.UI.Entities.DisplayModels.Projects.SpecsAndSelections;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Selections
{
    public interface IAddEditSpecAndSelectionCostLinePageViewModel : INavigatingViewModel
    {
        string ProjectCurrencySymbol { get; set; }

        SpecAndSelectionCostLineItemDisplayModel CostLineDisplayModel { get; set; }

        ICommand NavigateToAccountingSettingsPage { get; }
        ICommand SaveCostLine { get; }
        string PageTitle { get; set; }
        ICommand DeleteCostLine { get; }
        bool IsDeleteCostLineButtonVisible { get; set; }
    }
}
