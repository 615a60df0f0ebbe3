/*
 * Request for one project's financial summary, keyed by ProjectId.
 */
namespace SyreRa.Core.Entities.Requests.Projects.Financials
{
    public class ProjectFinancialsSummaryRequest : BaseRequest
    {
        public int ProjectId { get; set; }
    }
}
