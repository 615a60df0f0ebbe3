/*
 * Carries one recorded cost against a project, with the identifiers it has in an outside
 * accounting system, its amount, cost type and description. The created, updated and transaction
 * dates are kept as strings, so any parsing or formatting is left to the code that reads them.
 */
namespace SyreRa.Core.Entities.Responses.Projects.Financials
{
    public class BudgetActual
    {
        public string AccountingSystemCustomerId { get; set; }
        public string AccountingSystemDocumentNumber { get; set; }
        public string AccountingSystemId { get; set; }
        public string AccountingSystemItemId { get; set; }
        public string AccountingSystemVendorId { get; set; }
        public string AccountingSystemVendorName { get; set; }
        public decimal Amount { get; set; }
        public string CostTypeDisplayName { get; set; }
        public int CostTypeId { get; set; }
        public string CreatedDate { get; set; }
        public string Description { get; set; }
        public int ProjectCostId { get; set; }
        public int ProjectOId { get; set; }
        public string TransactionDate { get; set; }
        public string UpdatedDate { get; set; }
    }
}
