using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Interfaces.Repositories;

namespace SyreRa.Core.Repositories
{
    /// <summary>
    /// Holds the settings of the project being viewed. Call ResetHelper when leaving a project.
    /// </summary>
    public class CurrentProjectHelper : ICurrentProjectHelper
    {
        public CurrentProjectHelper()
        {
            ResetHelper();
        }

        public string ProjectName { get; set; }

        public int ProjectId { get; set; }

        public bool IsProjectSelectionsVisible { get; set; }

        public bool IsProjectChangeOrdersVisible { get; set; }

        public string ProjectChangeOrdersPluralName { get; set; } = string.Empty;

        public string ProjectChangeOrderSingularName { get; set; } = string.Empty;

        public DateFormat ProjectDateFormat { get; set; }

        public string ProjectCurrencySymbol { get; set; }

        public ProjectStatus ProjectStatus { get; set; }

        public ProjectFinancialStructure FinancialStructure { get; set;}

        /// <summary>
        /// ProjectId becomes -1 to mean no project is selected. FinancialStructure is left
        /// unchanged by this reset. The constructor calls this too, so a fresh helper and a reset
        /// one start alike.
        /// </summary>
        public void ResetHelper()
        {
            ProjectName = ProjectChangeOrdersPluralName = ProjectChangeOrderSingularName = ProjectCurrencySymbol = string.Empty;
            ProjectId = -1;
            IsProjectSelectionsVisible = IsProjectChangeOrdersVisible = false;
            ProjectDateFormat = DateFormat.mmddyyyy;
            ProjectStatus = ProjectStatus.Unknown;
        }
    }
}
