using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Entities.Interfaces.Repositories
{
    public interface ICurrentProjectHelper
    {
        /// <summary>
        /// Gets or sets the project currency symbol.
        /// </summary>
        /// <value>The project currency symbol.</value>
        string ProjectCurrencySymbol { get; set; }

        /// <summary>
        /// Denotes the Date Format to be used for the project
        /// </summary>
        DateFormat ProjectDateFormat { get; set; }

        /// <summary>
        /// Gets or sets the name of the project.
        /// </summary>
        /// <value>The name of the project.</value>
        string ProjectName { get; set; }

        /// <summary>
        /// Gets or sets the project identifier.
        /// </summary>
        /// <value>The project identifier.</value>
        int ProjectId { get; set; }

        /// <summary>
        /// These are project-specific labels for change orders, so use them for display text rather
        /// than a fixed word.
        /// </summary>
        string ProjectChangeOrdersPluralName { get; set; }

        string ProjectChangeOrderSingularName { get; set; }

        /// <summary>
        /// Check if the change order feature is currently available for the current project
        /// </summary>
        bool IsProjectChangeOrdersVisible { get; set; }

        /// <summary>
        /// Check if the selections feature is currently available for the current project
        /// </summary>
        bool IsProjectSelectionsVisible { get; set; }

        /// <summary>
        /// Gets or sets the project status.
        /// </summary>
        /// <value>The project status.</value>
        ProjectStatus ProjectStatus { get; set; }

        /// <summary>
        /// Fixed price or open book. Only these two structures exist for a project.
        /// </summary>
        ProjectFinancialStructure FinancialStructure { get; set; }

        /// <summary>
        /// Resets the helper.
        /// This acts as a clean up mechinism when navigating away from the
        /// existing project.
        /// </summary>
        void ResetHelper();
    }
}
