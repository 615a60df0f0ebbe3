namespace SyreRa.UI.Entities.Enums.MainTabs.Projects.SpecsAndSelections
{
    /// <summary>
    /// How a markup, margin or tax column of a cost line is entered.
    /// </summary>
    public enum CalculationType
    {
        /// <summary>
        /// A rate in percent, calculated from the cost.
        /// </summary>
        Percentage,

        /// <summary>
        /// A fixed amount.
        /// </summary>
        Fixed
    }
}
