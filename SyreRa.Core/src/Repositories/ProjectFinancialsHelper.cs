/*
 * Holds shared settable state for project financials: the current contractor and project IDs, both
 * -1 until set, a new-project flag and the user's currency symbol.
 */
using SyreRa.Core.Entities.Interfaces.Repositories;

namespace SyreRa.Core.Repositories
{
    public class ProjectFinancialsHelper : IProjectFinancialsHelper
    {
        public ProjectFinancialsHelper()
        {
            CurrentContractorId = -1;
            CurrentProjectId = -1;
        }

        public int CurrentContractorId { get; set; }
        public int CurrentProjectId { get; set; }
        public bool IsNewProjectSelected { get; set; }
        public string UserCurrencySymbol { get; set; }
    }
}
