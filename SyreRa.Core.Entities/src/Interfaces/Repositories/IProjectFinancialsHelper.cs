namespace SyreRa.Core.Entities.Interfaces.Repositories
{
    /// <summary>
    /// Holds the contractor and project for the financials screens. A currency symbol set here
    /// applies to amounts shown for the user.
    /// </summary>
    public interface IProjectFinancialsHelper
    {
        /// <summary>
        /// Gets or sets the current contractor identifier.
        /// </summary>
        /// <value>The current contractor identifier.</value>
        int CurrentContractorId { get; set; }

        /// <summary>
        /// Gets or sets the current project identifier.
        /// </summary>
        /// <value>The current project identifier.</value>
        int CurrentProjectId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the project is new.
        /// </summary>
        /// <value><c>true</c> if this is a new project; otherwise, <c>false</c>.</value>
        bool IsNewProjectSelected { get; set; }

        /// <summary>
        /// Gets or sets the user's currency symbol.
        /// </summary>
        /// <value>The user's currency symbol.</value>
        string UserCurrencySymbol { get; set; }
    }
}
