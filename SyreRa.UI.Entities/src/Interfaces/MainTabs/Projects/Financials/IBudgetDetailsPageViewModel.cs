/*
 * Contract for one budget item's details page. It holds settable decimal figures: original and
 * revised budget, committed, actual, cost to complete, projected total, difference and
 * PricePerSqft with its label. It adds notes with visibility flags, a percent-of-total string, and
 * a completeness flag. Its commands reach actuals and more details and toggle completeness.
 */
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Financials
{
    public interface IBudgetDetailsPageViewModel : INavigatingViewModel
    {
        decimal ActualAmount { get; set; }
        /// <summary>
        /// CanNavigateToBudgetActuals and CanToggleCompleteSwitch are flags for the view; the
        /// contract itself does not tie them to the commands' CanExecute.
        /// </summary>
        bool CanNavigateToBudgetActuals { get; set; }
        bool CanToggleCompleteSwitch { get; set; }
        string ClientVisibilityImageSource { get; set; }
        decimal CommittedAmount { get; set; }
        decimal CostToComplete { get; set; }
        decimal DifferenceAmount { get; set; }
        bool IsComplete { get; set; }
        bool IsMoreDetailsCellVisible { get; set; }
        bool IsNotesSectionVisible { get; set; }
        bool IsNotesVisibleToClient { get; set; }
        ICommand NavigateToBudgetActuals { get; }
        ICommand NavigateToMoreDetailsPage { get; }
        string Notes { get; set; }
        decimal OriginalBudget { get; set; }
        string PageTitle { get; set; }
        string PercentOfTotal { get; set; }
        ICommand PopOutWhenViewFinancialsPermissionDenied { get; }
        decimal PricePerSqft { get; set; }
        string PricePerSqftLabelText { get; set; }
        decimal ProjectedTotalAmount { get; set; }
        decimal RevisedBudget { get; set; }
        ICommand ToggleBudgetCompleteness { get; }
        string UserCurrencySymbol { get; set; }
    }
}
