/*
 * Asks for budget actuals of one accounting code within one project.
 */
namespace SyreRa.Core.Entities.Requests.Projects.Financials
{
    public class BudgetActualsRequest : BaseRequest
    {
        public int ProjectId { get; set; }
        public int AccountingCodeId { get; set; }
    }
}
