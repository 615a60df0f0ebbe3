/*
 * Describes spec and selection details, with specs and selections tabs shown by separate flags. It
 * holds specification, trade partner and client note texts, budget line items with a decimal
 * total, user column rows and selection options. Commands open option details and the conversation
 * thread and pop out to the list page.
 */
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.UI.Entities.DisplayModels.Projects.SpecsAndSelections;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Selections
{
    public interface ISpecAndSelectionDetailsPageViewModel : INavigatingViewModel
    {
        string SelectionName { get; set; }
        ICommand PopOutToSpecAndSelectionsPage { get; }
        string Specifications { get; set; }
        string TradePartnerNotes { get; set; }
        string ClientNotes { get; set; }
        bool IsSpecsTabVisible { get; set; }
        bool IsSelectionsTabVisible { get; set; }
        ObservableRangeCollection<SpecAndSelectionCostLineItemDisplayModel> OriginalBudgetLineItemList { get; set; }
        ObservableRangeCollection<SelectionBasicOptionDisplayModel> SelectionOptionDisplayList { get; set; }
        ObservableRangeCollection<DefaultTwoRowDisplayModel> OriginalBudgetEstimateUserColumnDisplayList { get; set; }
        ICommand NavigateToSelectionOptionDetailsPage { get; }
        /// <summary>
        /// TotalBudgetPrice is a settable decimal kept apart from OriginalBudgetLineItemList; this
        /// contract does not derive it from those rows.
        /// </summary>
        decimal TotalBudgetPrice { get; set; }
        string ProjectCurrency { get; set; }
        ICommand NavigateToConversationThread { get; }
        bool IsFileUploadToolbarVisible { get; set; }
        bool IsCommentToolbarVisible { get; set; }

    }
}
