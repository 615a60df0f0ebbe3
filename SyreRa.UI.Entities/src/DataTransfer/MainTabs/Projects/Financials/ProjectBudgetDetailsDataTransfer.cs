using SyreRa.Core.Entities.Responses.Projects.Financials;

namespace SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.Financials
{
    /// <summary>
    /// Data transfer used to navigate to Project Budget Details Page.
    /// </summary>
    public class ProjectBudgetDetailsDataTransfer
    {
        /// <summary>
        /// Get/set the selected budget object.
        /// </summary>
        public AccountingCodeBudgetLineItem SelectedBudget { set; get; }
        /// <summary>
        /// Get/set the contractor per square unit text property.
        /// </summary>
        public string ContractorPerSquareUnitText { set; get; }
    }
}
