/*
 * Carries one accounting code budget line item to store for the given project.
 */
using SyreRa.Core.Entities.Responses.Projects.Financials;

namespace SyreRa.Core.Entities.Requests.Projects.Financials
{
    public class UpdateBudgetLineItemRequest : BaseRequest
    {
        public AccountingCodeBudgetLineItem AccoundingCodeBudgetItem { get; set; }
        public int ProjectId { get; set; }
    }
}
