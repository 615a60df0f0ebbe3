namespace SyreRa.UI.Entities.Enums.MainTabs.Projects.Hours
{
    /// <summary>
    /// Determines the calculation condition for budgeted hour.
    /// </summary>
    public enum BudgetHourStatus
    {
        /// <summary>
        /// When the difference between the values is not more than 15 minutes
        /// </summary>
        Gray,

        /// <summary>
        /// When budgeted hour exceeds more than 15 mins.
        /// </summary>
        Red,

        /// <summary>
        /// Budgeted hour is negative for the given budget line item.
        /// </summary>
        Green
    }
}
