/*
 * Carries one budget hour record; the project id comes from ProjectBaseRequest.
 */
using SyreRa.Core.Entities.Responses.Projects.Hours;

namespace SyreRa.Core.Entities.Requests.Projects.Hours
{
    public class UpdateBudgetHourRequest : ProjectBaseRequest
    {
        public BudgetHourDetails BudgetHour { get; set; }
    }
}
