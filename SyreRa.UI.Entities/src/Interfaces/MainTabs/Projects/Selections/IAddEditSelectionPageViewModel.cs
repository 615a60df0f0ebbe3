/*
 * Describes the add/edit selection page: name, description and category, a decimal total with its
 * label and currency symbol, and a list of two-row amount cost lines. It also has a budget
 * tracking flag. Commands reach category selection and cost line editing and save the selection.
 */
using SyreRa.UI.Entities.DisplayModels.Defaults;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Selections
{
    public interface IAddEditSelectionPageViewModel : INavigatingViewModel
    {
        string TotalPriceLabelText { get; set; }
        string ProjectCurrencySymbol { get; set; }
        decimal TotalAmount { get; set; }
        string Description { get; set; }
        string SelectionName { get; set; }
        string Category { get; set; }

        ICommand NavigateToCategorySelectionPage { get; }
        ICommand NavigateToAddEditSpecAndSelectionCostLinePage { get; }
        ObservableRangeCollection<DefaultTwoRowAmountDisplayModel> CostLineDisplayList { get; set; }
        ICommand SaveSelection { get; }
        bool IsBudgetTrackingOn { get; set; }
    }
}
