/*
 * Requests the overview of one project.
 */
using Newtonsoft.Json;

namespace SyreRa.Core.Entities.Requests.Projects
{
    public class ProjectOverviewRequest : BaseRequest
    {
        public int ProjectId { get; set; }
        /// <summary>
        /// Both flags are get-only and always true; Json.NET still writes get-only properties, so
        /// every request sends both as true.
        /// </summary>
        public bool IsAppVersionCompatibleWithPurchaseOrder => true;
        public bool IsAppVersionCompatibleWithBudgetHours => true;
    }
}
