namespace SyreRa.UI.Entities.Enums.MainTabs.Projects.SpecsAndSelections
{
    /// <summary>
    /// How a markup, margin or tax column of a cost line is entered. The column editor reads a
    /// type id of 2 as a fixed amount.
    /// </summary>
    public enum CalculationType
    {
        /// <summary>
        /// A rate in percent, calculated from the cost.
        /// </summary>
        Percentage = 1,

        /// <summary>
        /// A fixed amount.
        /// </summary>
        Fixed = 2
    }
}
