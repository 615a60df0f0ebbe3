/*
 * Passes a project id and one accounting code, with its display name, to a budget versus actuals
 * page.
 */
namespace SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.Financials
{
    public class BudgetActualsDataTransfer
    {
        public int ProjectId { get; set; }

        public int AccountingCodeId { get; set; }

        public string AccountingCodeDisplayName { get; set; }
    }
}
